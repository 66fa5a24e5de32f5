/*
 * Maps one row of the SQLite table Counter through sqlite-net attributes. ID is the auto-increment
 * primary key and the other properties are columns, except Marker and IconNotes, which carry
 * [Ignore] and exist only in memory.
 */
using System;
using SQLite;
using Xamarin.Forms;

namespace veldeTec.Models
{
    [Table("Counter")]
    public class Counter
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public string Inf { get; set; }
        [Ignore]
        public string Marker { get; set; }
        [Ignore]
        public string IconNotes { get; set; }
        public int Version { get; set; }
        public int IsIrreg { get; set; }
        public string P1 { get; set; }
        public string P2 { get; set; }
        public string P3 { get; set; }
        public string P4 { get; set; }
        public string P5 { get; set; }
        public string P6 { get; set; }
    }
}
