using System;

namespace veldeTec.Models
{
    /// <summary>
    /// Stored user record. Type "0" is history, "1" and "3" are favourites, and "2" is notes.
    /// </summary>
    public class Item
    {
        public string Id { get; set; }
        public string Inf { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public DateTime LastAccess { get; set; }
        public string Notes { get; set; }
    }
}
