using System;

namespace veldeTec.Models
{
    /// <summary>
    /// A row in the counters table. Type separates the kinds of counter.
    /// </summary>
    public class Counter
    {
        public string Id { get; set; }
        public string User { get; set; }
        public string IpInfo { get; set; }
        public string DeviceInfo { get; set; }
        public string Type { get; set; }        
        public DateTime LastAccess { get; set; }
    }
}
