/*
 * Chooses whether an address view shows a notes field or not.
 */
namespace GarvaTra.Droid.Common.Fragments.UI.Address
{
    public enum AddressViewType
    {
        WithNotes,
        WithoutNotes
    }	
}
