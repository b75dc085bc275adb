/*
 * Maps an XML reply whose root is response. A currentjob element becomes CurrentJob, and callee
 * items inside the drivers and operators elements fill the two lists.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace GarvaTra.Core.Models.GarvaTraAPIResponses
{
    [XmlRoot("response")]
    public class IncomingCall
    {

        [XmlElement("currentjob")]
        public Callee CurrentJob { get; set; }


        [XmlArray("drivers"), XmlArrayItem("callee")]
        public List<Callee> Drivers { get; set; }

        [XmlArray("operators"), XmlArrayItem("callee")]
        public List<Callee> Operators { get; set; }
    }
}
