namespace veldeTec.Models
{
    /// <summary>
    /// One entry of the main menu.
    /// </summary>
    public class HomeMenuItem
    {
        public MenuItemType Id { get; set; }
        public string Title { get; set; }
    }
}
