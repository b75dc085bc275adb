/*
 * XML reply describing a booking: its status, the driver and vehicle, and a last-updated time with
 * coordinates.
 */
using System;
using System.Xml.Serialization;

namespace GarvaTra.Core.Models.GarvaTraAPIResponses
{
    /// <summary>
    /// XML names are case-sensitive, so the root must be Response, capitalised, unlike the
    /// lowercase response roots of other replies.
    /// </summary>
    [XmlRoot("Response")]
    public class TaxiButlerBookingResponse
    {

        [XmlElement("BookingId")]
        public string BookingId { get; set; }
        [XmlElement("Status")]
        public string Status { get; set; }

        [XmlElement("DriverName")]
        public string DriverName { get; set; }

        [XmlElement("Badge")]
        public string Badge { get; set; }

        [XmlElement("Registration")]
        public string Registration { get; set; }

        [XmlElement("Model")]
        public string Model { get; set; }

        [XmlElement("Colour")]
        public string Colour { get; set; }

        /// <summary>
        /// XmlSerializer expects XML dateTime text here.
        /// </summary>
        [XmlElement("LastUpdated")]
        public DateTime LastUpdated { get; set; }

        [XmlElement("Latitude")]
        public double Latitude { get; set; }

        [XmlElement("Longitude")]
        public double Longitude { get; set; }

    }
}
