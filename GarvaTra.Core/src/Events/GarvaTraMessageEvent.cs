/*
 * Event data pairing a name with a message text; the constructor sets both and they stay writable.
 */
using System;

namespace GarvaTra.Core.Events
{
    public class GarvaTraMessageEvent : EventArgs, IGarvaTraMessageEvent 
    {
        public string Name { get; set; }
        public string Message { get; set; }

        public GarvaTraMessageEvent(string name, string message)
        {
            Name = name;
            Message = message;
        }
    }
}
