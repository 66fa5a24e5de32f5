/*
 * Lists eleven menu entries; with no explicit values they number 0 to 10 in order.
 */
namespace veldeTec.Models
{
    public enum MenuItemType
    {
        Browse,
        CompoundVerbs,
        Notes,
        Favourites,
        History,
        Grammar,
        Profile,
        Settings,
        AddOns,
        VerbsPrep,
        About
    }
}
