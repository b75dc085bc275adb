/*
 * A received message whose Payload holds JSON text for another object.
 */
using System;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace GarvaTra.Core.Models.GarvaTraAPIResponses
{
    public class RecentMessage
    {

        public string Message { get; set; }
        public string Payload { get; set; }
        public DateTime Sent { get; set; }
        public string Type { get; set; }

        /// <summary>
        /// Parses Payload with Json.NET into T on each call; nothing is cached.
        /// </summary>
        public T GetPayloadObject<T>()
        {
            return JsonConvert.DeserializeObject<T>(Payload);
        }


    }
}
