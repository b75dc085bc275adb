/*
 * Event data carrying one received message string, set at construction and still writable
 * afterward.
 */
using System;

namespace GarvaTra.Core.Events
{
    public class SignalRMessageReceivedEvent : EventArgs, ISignalRMessageReceivedEvent
    {
        public string Message { get; set; }

        /// <summary>
        /// Stores the message as given, with no null or empty check.
        /// </summary>
        public SignalRMessageReceivedEvent(string message)
        {
            Message = message;
        }
    }
}
