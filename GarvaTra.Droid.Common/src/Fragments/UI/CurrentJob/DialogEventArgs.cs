/*
 * Carries whether a dialog was confirmed and the text entered.
 */
using System;

namespace GarvaTra.Droid.Common.Fragments.UI.CurrentJob
{
    public class DialogEventArgs : EventArgs
    {
        public bool Confirmed {get;set;}
        public string Text {get;set;}
    }
}
