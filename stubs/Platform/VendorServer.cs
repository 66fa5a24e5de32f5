// Stand-in for the vendor's web server: answers the app's posts (_readTableEx.php, _it-IT_readTable2.php,
// DiscoverDeviceInfo.php, whatever folder is in front) on 127.0.0.1 from its own data, computed from the
// posted form fields. The app reaches it through the Preferences key comrentetecivEs1_uriServer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using veldeTec.Models;

namespace veldeTec.Platform
{
    public sealed class VendorServer : IDisposable
    {
        readonly TcpListener listener;

        /// <summary>"http://127.0.0.1:port/", the value for comrentetecivEs1_uriServer.</summary>
        public string Address { get; }

        /// <summary>Every post taken, in order: the file name and its form fields.</summary>
        public List<(string File, Dictionary<string, string> Form)> Posts { get; } = new List<(string, Dictionary<string, string>)>();

        /// <summary>The server's verb table: the rows the app ships, then the newer ones.</summary>
        public List<Counter> Counters { get; }

        // Configuration row: "spanP spanB uriA favP favB" and "trackMaxP trackMaxB uriB"; then the web dictionaries.
        public string Config = "3 90 www.verbsref.example/it/app 100 5";
        public string Tracking = "100 10 www.verbsref.example/it/contatti";
        // The app version now in the store, and the oldest one still supported: by default the AppInfo stand-in's.
        public string StoreVersion = Xamarin.Essentials.AppInfo.VersionString;
        public string OldestSupported = Xamarin.Essentials.AppInfo.VersionString;
        public Dictionary<string, string> Dictionaries = new Dictionary<string, string> {
            { "dizionario.verbsref.example", "it-en/?q=" }, { "traduci.verbsref.example", "?sl=it&tl=en&text=" } };

        static readonly string[] newer = {
            "IND. PRESENTE|canto|canti|canta|cantiamo|cantate|cantano",
            "IND. IMPERFETTO|cantavo|cantavi|cantava|cantavamo|cantavate|cantavano",
            "IND. PASSATO REMOTO|cantai|cantasti|cantò|cantammo|cantaste|cantarono",
            "IND. FUTURO|canterò|canterai|canterà|canteremo|canterete|canteranno",
            "IND. CONDIZIONALE|canterei|canteresti|canterebbe|canteremmo|cantereste|canterebbero",
            "CONG. PRESENTE|canti|canti|canti|cantiamo|cantiate|cantino",
            "CONG. IMPERFETTO|cantassi|cantassi|cantasse|cantassimo|cantaste|cantassero",
            "IMPERATIVO||canta|canti|cantiamo|cantate|cantino",
            "GERUNDIO|cantando|cantar|singen|chanter|cantar|sing",
            "PARTICIPIO|cantato||||0|a|cantare una canzone a un amico" };

        static readonly Dictionary<string, string> tenses = new Dictionary<string, string> {
            { "T1", "indicativo presente" }, { "T2", "indicativo imperfetto" }, { "T3", "passato remoto" }, { "T4", "futuro semplice" },
            { "T5", "condizionale presente" }, { "T6", "congiuntivo presente" }, { "T7", "congiuntivo imperfetto" }, { "I1", "imperativo" },
            { "G1", "gerundio" }, { "P1", "participio" }, { "K1", "passato prossimo" }, { "K2", "trapassato remoto" },
            { "K3", "trapassato prossimo" }, { "K4", "futuro anteriore" }, { "K5", "condizionale passato" }, { "K6", "congiuntivo passato" },
            { "K9", "congiuntivo trapassato" }, { "KG", "tempi composti" }, { "TG", "tempi verbali" } };

        public VendorServer(int port = 0)
        {
            using (var shipped = new StreamReader(typeof(Counter).Assembly.GetManifestResourceStream("veldeTec.Data.verbs.json")))
                Counters = JsonConvert.DeserializeObject<List<Counter>>(shipped.ReadToEnd()).OrderBy(c => c.ID).ToList();
            var id = Counters.Count == 0 ? 0 : Counters.Max(c => c.ID);
            foreach (var row in newer)
            {
                var p = row.Split('|');
                Counters.Add(new Counter { ID = ++id, Name = p[0], Type = "0", Inf = "cantare", P1 = p[1], P2 = p[2], P3 = p[3], P4 = p[4], P5 = p[5], P6 = string.Join("|", p.Skip(6)) });
            }
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Address = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
            Task.Run(Accept);
        }

        public void Dispose() => listener.Stop();

        async Task Accept()
        {
            while (true)
            {
                TcpClient client;
                try { client = await listener.AcceptTcpClientAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Serve(client));
            }
        }

        void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                var head = new StringBuilder();
                while (!head.ToString().EndsWith("\r\n\r\n"))
                {
                    var b = stream.ReadByte();
                    if (b < 0) return;
                    head.Append((char)b);
                }
                var lines = head.ToString().Split("\r\n");
                var length = lines.Where(l => l.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)).Select(l => int.Parse(l.Substring(15).Trim())).FirstOrDefault();
                var body = new byte[length];
                for (int read = 0, n; read < length; read += n)
                    if ((n = stream.Read(body, read, length - read)) == 0) return;
                var form = Encoding.UTF8.GetString(body).Split('&', StringSplitOptions.RemoveEmptyEntries).Select(f => f.Split('=', 2))
                    .ToDictionary(f => Decode(f[0]), f => f.Length > 1 ? Decode(f[1]) : "");
                var path = lines[0].Split(' ')[1];
                var (status, answer) = Answer(path.Substring(path.LastIndexOf('/') + 1), form);
                var bytes = Encoding.UTF8.GetBytes(answer);
                var reply = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + " " + (HttpStatusCode)status + "\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: "
                    + bytes.Length + "\r\nConnection: close\r\n\r\n");
                stream.Write(reply);
                stream.Write(bytes);
            }
        }

        static string Decode(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));

        (int, string) Answer(string file, Dictionary<string, string> form)
        {
            lock (Posts) Posts.Add((file, form));
            form.TryGetValue("mode", out var mode);
            if (file == "DiscoverDeviceInfo.php")
                return (200, "");
            if (file == "_readTableEx.php" && mode == "0")
                return (200, JsonConvert.SerializeObject(new[] { new ExCounter { Name = Config, Text = Tracking } }
                    .Concat(Dictionaries.Select(d => new ExCounter { Name = d.Key, Text = d.Value }))));
            if (file == "_readTableEx.php" && mode == "5")
                return (200, JsonConvert.SerializeObject(Extras(form["gplaystr"].Split(' '), form["InstallVersion"] == "1")));
            if (file == "_readTableEx.php" && mode == "6")
                return (200, "");
            if (file == "_it-IT_readTable2.php" && (mode == "3" || mode == "1"))
            {
                var lacking = Counters.Skip(Math.Max(int.Parse(form["rcount"]), 0)).ToList();
                if (mode == "3")
                    return (lacking.Count > 0 ? 201 : 200, "");
                var version = Version.Parse(form["AppInfoVersion"]);
                if (version < Version.Parse(OldestSupported))
                    return (406, "");
                if (version < Version.Parse(StoreVersion))
                    return (201, "");
                return form["InstallVersion"] == "1" ? (200, JsonConvert.SerializeObject(lacking)) : (406, "");
            }
            return (404, "");
        }

        /// <summary>
        /// gplaystr is "lang code infinitive ...": for a Pro install the grammar blocks 1-4 of the tense code
        /// (Name "KG" for the compound codes K*), then a section with a linked title and a titled example.
        /// </summary>
        List<ExCounter> Extras(string[] words, bool pro)
        {
            var code = words[1];
            var inf = words.Length > 2 ? words[2] : "-";
            var tense = tenses.TryGetValue(code, out var t) ? t : code;
            var grammar = code.StartsWith("K") ? "KG" : code;
            var rows = new[] { "formazione", "uso", "esempi", "eccezioni" }.Select((b, i) => new ExCounter {
                Lang = words[0], Name = grammar, Inf = inf, Header = "LA GRAMMATICA", Block = (i + 1).ToString(), Text = tense + ": " + b })
                .Where(r => pro).ToList();
            if (code == "KG")
                return rows;
            var subject = inf == "-" ? tense : inf;
            rows.Add(new ExCounter { Lang = words[0], Name = code, Inf = inf, Header = "Approfondimenti", Title = subject + " online",
                Subtitle = "http://dizionario.verbsref.example/it/" + Uri.EscapeDataString(subject), Text = "Altri esempi di " + subject + "." });
            rows.Add(new ExCounter { Lang = words[0], Name = code, Inf = inf, Header = "Approfondimenti", Title = "Esempio",
                Subtitle = tense + (inf == "-" ? "" : ", " + inf), Text = "Una frase con " + subject + "." });
            return rows;
        }
    }
}
