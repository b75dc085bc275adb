/*
 * Holds the ordered destination addresses, plus a flag that tells the list page whether an empty
 * list should fail validation.
 */
using GarvaTra.Droid.Common.Fragments.UI.Address;
using System.Collections.Generic;

namespace GarvaTra.Droid.Common.Fragments.UI.AddressList
{
    public class AddressListModel
    {
        public AddressListModel()
        {
            AddressModels = new List<AddressModel>();
        }

        public bool UseValidation { get; set; }
        public List<AddressModel> AddressModels { get; set; }
    }
}
