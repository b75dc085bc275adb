/*
 * Call outcomes with implicit ordinals from zero, so reordering or removing members changes their
 * numeric values.
 */
using System;

namespace GarvaTra.Core.Models.GarvaTraAPIResponses
{
    public enum CallAnswerStates
    {
        [Obsolete("TelXL didn't implement this, kept for data integrity reasons")]
        NO_ANSWER,
        /// <summary>
        /// Four values carry the Rejected attribute, this one included.
        /// </summary>
        [Rejected]
        WHISPER_REJECT,
        ANSWERED,
        FAILED,
        UNKNOWN,
        CALLER_HUNG_UP,
        [Rejected]
        RUNG_OUT,
        [Rejected]
        ENGAGED,
        [Rejected]
        WHISPER_NO_REPLY,
        SHORT_CALL
    }

}
