namespace veldeTec.Models
{
    /// <summary>
    /// One row of the vendor server's _readTableEx.php answer: the configuration, a web
    /// dictionary, or an extra grammar section (Header, Title, Subtitle, Text, Block).
    /// </summary>
    public class ExCounter
    {
        public string id { get; set; }
        public string Lang { get; set; }
        public string Name { get; set; }
        public string Inf { get; set; }
        public string Header { get; set; }
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public string Text { get; set; }
        public string Block { get; set; }
        public string Textlen { get; set; }
    }
}
