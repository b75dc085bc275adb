/*
 * One credit action record: its ID, driver user ID, integer value and timestamp.
 */
using System;

namespace GarvaTra.Core.Models.GarvaTraAPIResponses
{
    public class CreditActionResponse
    {
        public int Id { get; set; }

        public string DriverUserId { get; set; }

        public int ActionValue { get; set; }

        public DateTime TimeStamp { get; set; }
    }
}
