using System;

namespace veldeTec.Models
{
    /// <summary>
    /// One history row: Type is always "0" here, and LastAccess decides which entry LogHistory
    /// evicts first.
    /// </summary>
    public class Item
    {
        public string Id { get; set; }
        public string Inf { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public DateTime LastAccess { get; set; }
    }
}
