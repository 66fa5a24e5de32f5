/*
 * Splits each person's stored compound form into auxiliary and participle for display, picks the
 * auxiliary's name and grammar note, and lists the translations of the unlocked dictionaries. The
 * constructor does all the derivation once. OnTapped only changes label colours in lLabels, which
 * the page must fill before any tap.
 */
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
        // Person n: Pn10 pronoun, Pn1 the auxiliary with its space, Pn2 the participle.
        public string P110 { get; set; }
        public string P11 { get; set; }
        public string P12 { get; set; }
        public string P210 { get; set; }
        public string P21 { get; set; }
        public string P22 { get; set; }
        public string P310 { get; set; }
        public string P31 { get; set; }
        public string P32 { get; set; }
        public string P410 { get; set; }
        public string P41 { get; set; }
        public string P42 { get; set; }
        public string P510 { get; set; }
        public string P51 { get; set; }
        public string P52 { get; set; }
        public string P610 { get; set; }
        public string P61 { get; set; }
        public string P62 { get; set; }

        public CompoundVerbsDetailViewModel(Counter item, string gerundio, string aux, string participio, string dict, string meaning)
        {
            Item = item;
            Title = GInf = GInf1 = item.Inf;
            GGerundio = gerundio;
            GParticipio = participio;
            SubTitle = "  -  " + item.Name;
            // All six slots must be non-null, because Aux and Participle call IndexOf on each one.
            p1to6 = new[] { item.P1, item.P2, item.P3, item.P4, item.P5, item.P6 };

            P110 = persons[0];
            P11 = Aux(0);
            P12 = Participle(0);
            P210 = persons[1];
            P21 = Aux(1);
            P22 = Participle(1);
            P310 = persons[2];
            P31 = Aux(2);
            P32 = Participle(2);
            P410 = persons[3];
            P41 = Aux(3);
            P42 = Participle(3);
            P510 = persons[4];
            P51 = Aux(4);
            P52 = Participle(4);
            P610 = persons[5];
            P61 = Aux(5);
            P62 = Participle(5);

            // Example: aux "3" with Inf "lavarsi" gives essere. Aux "0" always gives avere,
            // whatever the ending.
            bool essere = aux == "1" || aux == "2" || (aux != "0" && item.Inf.EndsWith("rsi"));
            GAux = essere ? "essere" : "avere";
            // Keeps the text after the first '|'. With no '|', IndexOf is -1, so the whole meaning
            // is kept.
            GDict = meaning.Substring(meaning.IndexOf('|') + 1);
            bgrammar = "A compound tense is formed using <avere> or <essere> as an auxiliary or helping verb + the past participle (participio)." +
                (essere ? " Note that the participle will either keep its original -o ending or change to -a, -i or -e when the auxiliary is <essere>." : "");

            // Languages are added in DE, FR, ES, PT order, and only for unlocked dictionaries. d
            // must reach index 4 if the PT flag is set, index 3 if the DE flag is set, and so on,
            // or indexing throws.
            var d = dict.Split('|');
            var l = new List<string>();
            if (Preferences.Get("comrentetecivEs1_IsUnlockDictDe", false))
                l.Add(d[3]);
            if (Preferences.Get("comrentetecivEs1_IsUnlockDictFr", false))
                l.Add(d[2]);
            if (Preferences.Get("comrentetecivEs1_IsUnlockDictEs", false))
                l.Add(d[1]);
            if (Preferences.Get("comrentetecivEs1_IsUnlockDictPt", false))
                l.Add(d[4]);
            mDict = l;

            // Each tappable label passes its own name as the command parameter.
            TapCommand = new Command(OnTapped);
        }

        /// <summary>
        /// Returns the text up to and including the first space: "sono andato" gives "sono ". A
        /// slot with no space gives "", so Participle returns the slot whole.
        /// </summary>
        string Aux(int n)
        {
            var space = p1to6[n].IndexOf(' ');
            if (space < 0)
                return "";
            return p1to6[n].Substring(0, space + 1);
        }

        /// <summary>
        /// The rest of the slot after the auxiliary, for example "andato" from "sono andato".
        /// </summary>
        string Participle(int n)
        {
            return p1to6[n].Substring(Aux(n).Length);
        }

        /// <summary>
        /// A tapped caption (pg1..pg3) or person (p1..p6) label is marked in blue, or unmarked.
        /// </summary>
        void OnTapped(object s)
        {
            // lLabels must hold the nine labels in this order, because the index found here is
            // used on it directly. Any other parameter gives -1.
            int i = Array.IndexOf(new[] { "pg1", "pg2", "pg3", "p1", "p2", "p3", "p4", "p5", "p6" }, s.ToString());
            // The infinitive's value label sends "ginftgr", which marks nothing.
            if (i < 0)
                return;
            // A second tap on the same label restores the default colour.
            lLabels[i].TextColor = lLabels[i].TextColor == Color.Blue ? Color.Default : Color.Blue;
        }
    }
}
