/*
 * Holds the current job's stop addresses as a list that callers may fill or replace.
 */
using System.Collections.Generic;
using GarvaTra.Core.Models;

namespace GarvaTra.Droid.Common.Fragments.UI.CurrentJobWaypoints
{
    using Address = GarvaTra.Core.Models.Address;
    public class CurrentJobWaypointsModel
    {
        public List<Address> Items { get; set; }

        public CurrentJobWaypointsModel()
        {
            // Starting empty lets readers iterate before any stops are loaded.
            Items = new List<Address>();
        }
    }
}
