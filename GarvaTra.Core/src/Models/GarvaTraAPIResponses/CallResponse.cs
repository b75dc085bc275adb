/*
 * Reads an XML root element named response, taking its text as Message.
 */
using System.Xml.Serialization;

namespace GarvaTra.Core.Models.GarvaTraAPIResponses
{
    [XmlRoot("response")]
    public class CallResponse
    {
        [XmlText]
        public string Message { get; set; }
    }
}
