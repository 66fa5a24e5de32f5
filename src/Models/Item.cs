/*
 * Maps rows of an SQLite table named after the class through sqlite-net attributes, keyed by the
 * string Id. Views and Marker carry [Ignore], so they exist only in memory and are never stored.
 */
using System;
using SQLite;

namespace veldeTec.Models
{
    public class Item
    {
        [PrimaryKey]
        public string Id { get; set; }
        public string Inf { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public DateTime LastAccess { get; set; }
        public string Notes { get; set; }
        public string IconNotes { get; set; }
        // Filled by the COUNT(*) AS Count alias of the grouped lists.
        public int Count { get; set; }
        [Ignore]
        public string Views { get; set; }
        [Ignore]
        public string Marker { get; set; }
    }
}
