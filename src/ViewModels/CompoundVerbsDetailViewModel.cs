using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

using veldeTec.Models;

namespace veldeTec.ViewModels
{
    /// <summary>
    /// One compound tense of a verb: Item.P1..P6 hold "auxiliary participle" per person.
    /// aux is the participle's code: "0" avere, "1"/"2" essere, else essere for -rsi verbs.
    /// dict is "en|es|fr|de|pt" of the gerund row; meaning is the participle's P6, "prepositions|meaning".
    /// </summary>
    public class CompoundVerbsDetailViewModel : BaseViewModel
    {
        public Counter Item { get; set; }
        public List<Label> lLabels { get; } = new List<Label>();
        public IEnumerable<string> mDict { get; }
        public string[] p1to6 { get; }
        public string GInf { get; }
        public string GInf1 { get; }
        public string GGerundio { get; }
        public string GParticipio { get; }
        public string SubTitle { get; }
        public string GAux { get; }
        public string GDict { get; }
        public string bgrammar { get; }
        public ICommand TapCommand { get; }

        static readonly string[] persons = { "io", "tu", "lui/lei", "noi", "voi", "loro" };
        public string P110 => persons[0]; public string P11 => Aux(0); public string P12 => Participle(0);
        public string P210 => persons[1]; public string P21 => Aux(1); public string P22 => Participle(1);
        public string P310 => persons[2]; public string P31 => Aux(2); public string P32 => Participle(2);
        public string P410 => persons[3]; public string P41 => Aux(3); public string P42 => Participle(3);
        public string P510 => persons[4]; public string P51 => Aux(4); public string P52 => Participle(4);
        public string P610 => persons[5]; public string P61 => Aux(5); public string P62 => Participle(5);

        public CompoundVerbsDetailViewModel(Counter item, string gerundio, string aux, string participio, string dict, string meaning)
        {
            Item = item;
            Title = GInf = GInf1 = item.Inf;
            GGerundio = gerundio;
            GParticipio = participio;
            SubTitle = "  -  " + item.Name;
            p1to6 = new[] { item.P1, item.P2, item.P3, item.P4, item.P5, item.P6 };

            bool essere = aux == "1" || aux == "2" || (aux != "0" && item.Inf.EndsWith("rsi"));
            GAux = essere ? "essere" : "avere";
            GDict = meaning.Substring(meaning.IndexOf('|') + 1);
            bgrammar = "A compound tense is formed using <avere> or <essere> as an auxiliary or helping verb + the past participle (participio)." +
                (essere ? " Note that the participle will either keep its original -o ending or change to -a, -i or -e when the auxiliary is <essere>." : "");

            var d = (dict ?? "").Split('|');
            var l = new List<string>();
            if (Preferences.Get("comrentetecivEs1_IsUnlockDictDe", false)) l.Add(d.Length > 3 ? d[3] : "");
            if (Preferences.Get("comrentetecivEs1_IsUnlockDictFr", false)) l.Add(d.Length > 2 ? d[2] : "");
            if (Preferences.Get("comrentetecivEs1_IsUnlockDictEs", false)) l.Add(d.Length > 1 ? d[1] : "");
            if (Preferences.Get("comrentetecivEs1_IsUnlockDictPt", false)) l.Add(d.Length > 4 ? d[4] : "");
            mDict = l;

            TapCommand = new Command(OnTapped);
        }

        string Aux(int n) => p1to6[n].IndexOf(' ') < 0 ? "" : p1to6[n].Substring(0, p1to6[n].IndexOf(' ') + 1);
        string Participle(int n) => p1to6[n].Substring(Aux(n).Length);

        /// <summary>
        /// A tapped caption (pg1..pg3) or person (p1..p6) label is marked in blue, or unmarked.
        /// </summary>
        void OnTapped(object s)
        {
            int i = Array.IndexOf(new[] { "pg1", "pg2", "pg3", "p1", "p2", "p3", "p4", "p5", "p6" }, s.ToString());
            if (i < 0 || i >= lLabels.Count)
                return;
            lLabels[i].TextColor = lLabels[i].TextColor == Color.Blue ? Color.Default : Color.Blue;
        }
    }
}
