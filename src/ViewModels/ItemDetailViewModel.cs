/*
 * Builds the display strings for one verb in one tense, looks up and toggles favourites for single
 * forms, and picks the grammar notes for the tense. The constructor derives every cell from the
 * tense row, the first Type '1' row and the model row. After the page fills lfav, GetFavourite
 * sets each marker's heart, and OnTapped flips one marker by adding or deleting Type '3' items
 * through ItemDetailPage and App.serviceItems. Markers are indexed 0 for the gerund, 1 for the
 * participle and 2..7 for the persons; FavName, FavCode and FavForm map that index to the item's
 * fields.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

using veldeTec.Misc;
using veldeTec.Models;
using veldeTec.Services;
using veldeTec.Views;

namespace veldeTec.ViewModels
{
    /// <summary>
    /// One verb in one simple tense for ItemDetailPage. Each person row shows its pronoun, its form
    /// in coloured parts and the model verb's ending. The parts come from the Type '1' row of the
    /// same verb and tense: "-" in a slot means regular stem (plain) + the model's ending (blue);
    /// any other text is the form's irregular part (red) followed by the rest of the form (cyan).
    /// </summary>
    public class ItemDetailViewModel : BaseViewModel
    {
        static readonly string[] persons = { "io", "tu", "lui/lei", "noi", "voi", "loro" };
        // TapCommand parameters in the order of lfav: gerund, participle, P1..P6.
        static readonly List<string> favParams = new List<string> { "pg2", "pg3", "p1", "p2", "p3", "p4", "p5", "p6" };

        public Counter Item { get; set; }
        public List<Label> lLabels = new List<Label>();
        public List<Label> lfav = new List<Label>();
        public IEnumerable<string> mDict { get; set; }
        public string[] p1to6 { get; set; }
        public string GInf { get; set; }
        public string GInf1 { get; set; }
        public string GGerundio { get; set; }
        public string GGerundio1 { get; set; }
        public string GParticipio { get; set; }
        public string GParticipio1 { get; set; }
        public string SubTitle { get; set; }
        public string GAux { get; set; }
        public string GDict { get; set; }
        public string GPrep { get; set; }
        public string GExample { get; set; }
        public string bgrammar { get; set; }
        public string bgrammar1 { get; set; }
        public string bgrammar2 { get; set; }
        public string bgrammar3 { get; set; }

        // Person n: Pn10 pronoun, Pn1..Pn4 the form's parts, Pn13 the model verb's ending.
        public string P110 { get; set; }
        public string P11 { get; set; }
        public string P12 { get; set; }
        public string P13 { get; set; }
        public string P14 { get; set; }
        public string P113 { get; set; }
        public string P210 { get; set; }
        public string P21 { get; set; }
        public string P22 { get; set; }
        public string P23 { get; set; }
        public string P24 { get; set; }
        public string P213 { get; set; }
        public string P310 { get; set; }
        public string P31 { get; set; }
        public string P32 { get; set; }
        public string P33 { get; set; }
        public string P34 { get; set; }
        public string P313 { get; set; }
        public string P410 { get; set; }
        public string P41 { get; set; }
        public string P42 { get; set; }
        public string P43 { get; set; }
        public string P44 { get; set; }
        public string P413 { get; set; }
        public string P510 { get; set; }
        public string P51 { get; set; }
        public string P52 { get; set; }
        public string P53 { get; set; }
        public string P54 { get; set; }
        public string P513 { get; set; }
        public string P610 { get; set; }
        public string P61 { get; set; }
        public string P62 { get; set; }
        public string P63 { get; set; }
        public string P64 { get; set; }
        public string P613 { get; set; }

        private ICommand tapCommand;
        public ICommand TapCommand { get { return tapCommand; } }

        bool isGP;

        /// <summary>
        /// gerundio, participio, dict and meaning must be non-null, since each is trimmed, split or
        /// searched below.
        /// </summary>
        public ItemDetailViewModel(Counter item, List<Counter> type1Rows, Counter modelRow, string gerundio, string participio, string dict, string meaning, string aux)
        {
            Item = item;
            Title = GInf = GInf1 = item.Inf;
            SubTitle = "  - " + item.Name;
            // Gerund and participle tenses have a single form, so only the first person row is
            // filled.
            isGP = item.Name == "GERUNDIO" || item.Name == "PARTICIPIO";
            p1to6 = Slots(item);

            // A verb that Settings' UPDATE downloads (cantare) has no Type '1' rows.
            var t1 = new string[6];
            // With no Type '1' row, t1 stays six nulls, and Cells then shows each form whole in
            // plain.
            if (type1Rows.Count > 0)
                t1 = Slots(type1Rows[0]);
            // modelRow gives each person's model ending, which is shown as Pn13 and used to split
            // regular forms.
            var end = Slots(modelRow);
            var c1 = Cells(0, p1to6[0], t1[0], end[0]);
            P110 = c1[0];
            P11 = c1[1];
            P12 = c1[2];
            P13 = c1[3];
            P14 = c1[4];
            P113 = c1[5];

            var c2 = Cells(1, p1to6[1], t1[1], end[1]);
            P210 = c2[0];
            P21 = c2[1];
            P22 = c2[2];
            P23 = c2[3];
            P24 = c2[4];
            P213 = c2[5];

            var c3 = Cells(2, p1to6[2], t1[2], end[2]);
            P310 = c3[0];
            P31 = c3[1];
            P32 = c3[2];
            P33 = c3[3];
            P34 = c3[4];
            P313 = c3[5];

            var c4 = Cells(3, p1to6[3], t1[3], end[3]);
            P410 = c4[0];
            P41 = c4[1];
            P42 = c4[2];
            P43 = c4[3];
            P44 = c4[4];
            P413 = c4[5];

            var c5 = Cells(4, p1to6[4], t1[4], end[4]);
            P510 = c5[0];
            P51 = c5[1];
            P52 = c5[2];
            P53 = c5[3];
            P54 = c5[4];
            P513 = c5[5];

            var c6 = Cells(5, p1to6[5], t1[5], end[5]);
            P610 = c6[0];
            P61 = c6[1];
            P62 = c6[2];
            P63 = c6[3];
            P64 = c6[4];
            P613 = c6[5];

            GGerundio = gerundio;
            GParticipio = participio;
            // FavForm uses these trimmed copies, so favourites are stored and looked up without a
            // leading '!'.
            GGerundio1 = gerundio.TrimStart('!');
            GParticipio1 = participio.TrimStart('!');

            // Example: aux "2" shows "avere / essere". An unknown code falls back on the -rsi
            // ending, so "lavarsi" gives essere.
            switch (aux)
            {
                case "0": GAux = "avere"; break;
                case "1": GAux = "essere"; break;
                case "2": GAux = "avere / essere"; break;
                default: GAux = item.Inf.EndsWith("rsi") ? "essere" : "avere"; break;
            }

            // dict is "en|es|fr|de|pt"; only the unlocked languages are listed, in ES, FR, DE, PT order.
            var d = dict.Split('|');
            // d[0] is always read, and each unlocked language also needs its own index to exist in
            // d.
            GDict = "to " + d[0];
            var l = new List<string>();
            if (Preferences.Get("comrentetecivEs1_IsUnlockDictEs", false))
                l.Add(d[1]);
            if (Preferences.Get("comrentetecivEs1_IsUnlockDictFr", false))
                l.Add(d[2]);
            if (Preferences.Get("comrentetecivEs1_IsUnlockDictDe", false))
                l.Add(d[3]);
            if (Preferences.Get("comrentetecivEs1_IsUnlockDictPt", false))
                l.Add(d[4]);
            mDict = l;

            // meaning is "prep/prep|example"; no preposition gives "-".
            var q = meaning.IndexOf('|');
            // q < 1 covers both no '|' (-1) and an empty prefix (0). Example: "a/con|parlo con
            // lui" gives GPrep "a / con" and GExample "parlo con lui". With no '|', the example is
            // the whole meaning.
            GPrep = q < 1 ? "-" : string.Join(" / ", meaning.Substring(0, q).Split('/'));
            GExample = meaning.Substring(q + 1);

            var Util = new util();
            // PopulateGrammar fills the T strings read below. The tense name picks a set of four,
            // and an unlisted tense gets empty notes.
            Util.PopulateGrammar();
            string[] g;
            switch (item.Name)
            {
                case "IND. PRESENTE": g = new[] { Util.T1bgrammar, Util.T1bgrammar1, Util.T1bgrammar2, Util.T1bgrammar3 }; break;
                case "IND. IMPERFETTO": g = new[] { Util.T2bgrammar, Util.T2bgrammar1, Util.T2bgrammar2, Util.T2bgrammar3 }; break;
                case "IND. PASSATO REMOTO": g = new[] { Util.T3bgrammar, Util.T3bgrammar1, Util.T3bgrammar2, Util.T3bgrammar3 }; break;
                case "IND. FUTURO": g = new[] { Util.T4bgrammar, Util.T4bgrammar1, Util.T4bgrammar2, Util.T4bgrammar3 }; break;
                case "IND. CONDIZIONALE": g = new[] { Util.T5bgrammar, Util.T5bgrammar1, Util.T5bgrammar2, Util.T5bgrammar3 }; break;
                case "CONG. PRESENTE": g = new[] { Util.T6bgrammar, Util.T6bgrammar1, Util.T6bgrammar2, Util.T6bgrammar3 }; break;
                case "CONG. IMPERFETTO": g = new[] { Util.T7bgrammar, Util.T7bgrammar1, Util.T7bgrammar2, Util.T7bgrammar3 }; break;
                case "IMPERATIVO": g = new[] { Util.T9bgrammar, Util.T9bgrammar1, Util.T9bgrammar2, Util.T9bgrammar3 }; break;
                case "GERUNDIO":
                case "PARTICIPIO": g = new[] { "compound tense = avere/essere + participio", "progressive tense = stare + gerundio", "", "" }; break;
                default: g = new[] { "", "", "", "" }; break;
            }
            bgrammar = g[0]; bgrammar1 = g[1]; bgrammar2 = g[2]; bgrammar3 = g[3];

            tapCommand = new Command(OnTapped);
        }

        /// <summary>
        /// The person slots in P1..P6 order, the shape that Cells and FavForm index by person.
        /// </summary>
        static string[] Slots(Counter c)
        {
            return new[] { c.P1, c.P2, c.P3, c.P4, c.P5, c.P6 };
        }

        // Pronoun, plain, blue, red, cyan, model ending. Gerund and participle have one row only.
        string[] Cells(int n, string form, string t1, string end)
        {
            if (isGP && n > 0) return new[] { "", "", "", "", "", "" };
            var person = isGP ? "" : persons[n];
            // An empty form keeps only the pronoun and the model ending.
            if (string.IsNullOrEmpty(form)) return new[] { person, "", "", "", "", end };
            // Regular slot: form "parlo" with end "o" gives plain "parl" and blue "o". A form that
            // does not end with the model ending falls through to the whole-form case.
            if (t1 == "-" && form.EndsWith(end)) return new[] { person, form.Substring(0, form.Length - end.Length), end, "", "", end };
            // Irregular slot: t1 "va" with form "vado" gives red "va" and cyan "do". A form that
            // does not start with t1 falls through.
            if (!string.IsNullOrEmpty(t1) && t1 != "-" && form.StartsWith(t1)) return new[] { person, "", "", t1, form.Substring(t1.Length), end };
            // Fallback, also reached with a null t1: the whole form in plain.
            return new[] { person, form, "", "", "", end };
        }

        // Favourite marker i (0 gerund, 1 participle, 2..7 P1..P6): its tense.
        string FavName(int i)
        {
            switch (i)
            {
                case 0:
                    return "GERUNDIO";
                case 1:
                    return "PARTICIPIO";
                default:
                    return Item.Name;
            }
        }

        // Favourite marker i: its Notes code.
        string FavCode(int i)
        {
            // Markers 0 and 1 always use the gerund and participle codes. Person markers use
            // P1..P6 (i 2 gives "P1", i 7 gives "P6"), except in the gerund or participle tense,
            // where they repeat that tense's own code.
            if (i == 0)
                return "G0";
            if (i == 1)
                return "P0";
            switch (Item.Name)
            {
                case "GERUNDIO":
                    return "G0";
                case "PARTICIPIO":
                    return "P0";
                default:
                    return "P" + (i - 1);
            }
        }

        // Favourite marker i: its form.
        string FavForm(int i)
        {
            if (i == 0)
                return GGerundio1;
            if (i == 1)
                return GParticipio1;
            // In the gerund or participle tense only marker 2 maps to a form, the single p1to6[0].
            if (isGP && i > 2)
                return "";
            return p1to6[i - 2];
        }

        public async Task GetFavourite()
        {
            // lfav must be filled in favParams order before this runs and hold at most eight
            // labels, since FavForm reads p1to6[i - 2].
            for (int i = 0; i < lfav.Count; i++)
            {
                var form = FavForm(i);
                // An empty form skips the query and clears the heart. Otherwise any Type '3' row
                // that matches verb, tense, code and form shows the heart.
                var items = string.IsNullOrEmpty(form) ? new List<Item>() : await ItemDetailPage.ShowQryResults_Favourites(Item.Inf, FavName(i), "3", null, FavCode(i), form);
                lfav[i].Text = items.Count > 0 ? "❤" : "";
            }
        }

        // Tapping a caption or a pronoun tags or untags that single form as a favourite (Type '3').
        async void OnTapped(object s)
        {
            // The parameter must be one of favParams. Its position is the marker index used by the
            // Fav methods and by lfav.
            var i = favParams.IndexOf(s.ToString());
            var form = FavForm(i);
            if (string.IsNullOrEmpty(form))
                return;
            var items = await ItemDetailPage.ShowQryResults_Favourites(Item.Inf, FavName(i), "3", null, FavCode(i), form);
            string msg;
            // No match tags the form. If there are matches, all of them are deleted, so duplicate
            // tags go together.
            if (items.Count == 0)
            {
                ItemDetailPage.LogFavourite(Item.Inf, FavName(i), "3", FavCode(i), form);
                msg = "Tagged as favourite: ";
            }
            else
            {
                // Each delete is awaited in turn before the heart and the message change.
                foreach (var it in items)
                    await App.serviceItems.DeleteItem(it);
                msg = "Untagged as favourite: ";
            }
            // items is the lookup from before the change, so an empty result means a tag was just
            // added.
            lfav[i].Text = items.Count == 0 ? "❤" : "";
            // For the gerund and participle markers, the message shows the form without its
            // leading '!'.
            DependencyService.Get<IMessage>().ShortAlert(msg + form);
        }
    }
}
