/*
 * Builds the conjugation tabs for the verb and tense held in `viewModel.counter`, one ContentPage
 * per tense, added to this TabbedPage's Children. BuildTenseTabs first derives the stem, ending
 * and model verb from the infinitive. It then merges the queried rows of each tense into one
 * Counter, whose person fields join the distinct variants with " | ". The merged rows are ordered:
 * selected tense, participle, gerund, then the remaining names in `tenses`. A second loop walks
 * that order and draws each page's grid, compound-tense tile and grammar block, reading state
 * (`_participio`, auxiliary, meaning, translations, previous row) that earlier rows and pages fill
 * in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using veldeTec.Misc;
using veldeTec.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace veldeTec.Views
{
    public partial class TabbedPageBreakdown : Xamarin.Forms.TabbedPage
    {
        /// <summary>
        /// Reads the selected row from `viewModel.counter` and awaits ShowQryResults_ItemDetailView
        /// twice over. The first call has no arguments and returns all rows. Each later call, one
        /// per page, passes the model verb and the tense name to get the regular endings. The
        /// method writes the fields `_participio`, `sloWeb`, the bgrammar texts and
        /// LoadItemsCommand, appends to `lslo` and `_tenseOrder`, and adds pages to Children.
        /// Running it again adds a second set of pages and offers the same tense names to
        /// `_tenseOrder` once more.
        /// </summary>
        private async Task BuildTenseTabs()
        {
            // Reflexive object pronouns for the six persons, io to loro. They stay empty for
            // ordinary verbs, so the concatenations further down leave the forms unchanged.
            var reflIo = ""; var reflTu = ""; var reflLui = ""; var reflNoi = ""; var reflVoi = ""; var reflLoro = "";
            // Only the endings "arsi", "ersi", "irsi" and "rrsi" switch the pronouns on. For
            // "lavarsi", the io form of every tense becomes "mi " + P1, and the compound tile
            // prefixes "mi " as well. An infinitive ending in some other "-rsi" still reaches the
            // "rsi" case of the ending switch below, but keeps empty pronouns here.
            if (viewModel.counter.Inf.EndsWith("arsi") || viewModel.counter.Inf.EndsWith("ersi") ||
                viewModel.counter.Inf.EndsWith("irsi") || viewModel.counter.Inf.EndsWith("rrsi"))
            {
                reflIo = "mi "; reflTu = "ti "; reflLui = "si "; reflNoi = "ci "; reflVoi = "vi "; reflLoro = "si ";
            }
            
            // `item` and `viewModel.counter` are the same object, and both names are used below.
            // Inf is the infinitive, and Name is the tense the page was opened for.
            var item = viewModel.counter;

            var infLength = item.Inf.Length;
            // `verbEnding` is the last three characters and `stem` is everything before
            // them. For "parlare" (length 7) that gives "are" and "parl". An infinitive shorter
            // than three characters makes Substring throw.
            string modelVerb = "(abitare)", verbEnding = item.Inf.Substring(infLength - 3);
            string stem = item.Inf.Substring(0, infLength - 3);

            // The ending picks one of three model verbs. The model verb is queried per page
            // further down, and its first row supplies the regular endings shown in light gray
            // beside each form. "rre" infinitives share the "(credere)" model, and the page loop
            // also rewrites their future and conditional endings.
            switch (verbEnding)
            {
                case "are": modelVerb = "(abitare)"; break;
                case "ire": modelVerb = "(dormire)"; break;
                case "ere":
                case "rre": modelVerb = "(credere)"; break;
                // A reflexive infinitive ends in "rsi", so its real ending is four characters
                // long. "lavarsi" (length 7) gives Substring(3) = "arsi" and, below, the stem
                // "lav".
                case "rsi":
                    verbEnding = item.Inf.Substring(infLength - 4); // für riflessivo verbs
                    switch (verbEnding)
                    {
                        case "arsi": verbEnding = "arsi"; modelVerb = "(abitare)"; break;
                        case "irsi": verbEnding = "irsi"; modelVerb = "(dormire)"; break;
                        case "ersi": verbEnding = "ersi"; modelVerb = "(credere)"; break;
                        // Any four-letter ending outside the three listed is labelled "rrsi". That
                        // label later selects the same future and conditional "r" rewrite as
                        // "rre".
                        default: verbEnding = "rrsi"; modelVerb = "(credere)"; break;
                    }
                    // The stem is recomputed without the four-letter ending, so `stemLength` later
                    // matches reflexive verbs too.
                    stem = item.Inf.Substring(0, infLength - 4);
                    break;
                default:
                    // For an infinitive written in parentheses, the ending is read from the three
                    // characters before the closing one. For "(parlare)", Substring(5, 3) gives
                    // "are". `stem` is not recomputed in this branch.
                    if (item.Inf[0] == '(' && item.Inf[infLength - 1] == ')')
                    {
                        // When none of the three cases below matches, `verbEnding` keeps the last
                        // three characters of the infinitive, which end in ')', and the model
                        // stays "(abitare)".
                        var lastChars = item.Inf.Substring(infLength - 4, 3);
                        switch (lastChars)
                        {
                            case "are": verbEnding = "are"; modelVerb = "(abitare)"; break;
                            case "ere": verbEnding = "ere"; modelVerb = "(credere)"; break;
                            case "ire": verbEnding = "ire"; modelVerb = "(dormire)"; break;
                        }
                    }
                    break;
            }

            // The dash only marks the stem boundary on screen. With the preference off, "parl" +
            // "" + "o" rebuilds the stored "parlo" unchanged.
            var dash = "-";
            
            if (!Preferences.Get("comrentetecivEs1_IsRegVerbShowDash", false)) dash = "";

            // The selected tense is picked from this result by Name alone. The participle, gerund
            // and other-tense groups are picked by Inf first.
            var queryRows = await ShowQryResults_ItemDetailView();
            // Grid coordinates for the conjugation chart. `tag0` is column 0 (pronoun or title),
            // `tag1` is column 1 (form), `tag3` is column 2 (edit icon or gray ending) and `tag4`
            // is column 3 (favourite heart or GENERAL ending). `tag2` is the running row. All are
            // reset at the start of every page.
            int tag0 = 0, tag1 = 1, tag2 = 0, tag3 = 2, tag4 = 3;
            // Placeholders that the participle rows (auxiliary code, preposition text) and gerund
            // rows (meaning) replace. "-aux-" matches no case of the auxiliary switch, so a verb
            // without participle rows gets that switch's default.
            var auxiliary = "-aux-";
            var prepositionText = "-Meaning-";
            var meaning = "-Dict-";
            // Dictionary translations gathered from the gerund row, one per unlocked language. Its
            // count sets how many extra row definitions the GENERAL tile reserves.
            var labert = new List<string>();
            // `selectedTenseRows` holds the rows for the selected tense. `participleRows` and
            // `gerundRows` hold the participle and gerund rows of the same verb.
            var selectedTenseRows = queryRows.Where(o => o.Name.Equals(item.Name)).ToList();
            // `verbRows` holds every row of this infinitive. The participle, gerund and
            // other-tense groups are all cut from it.
            var verbRows = queryRows.Where(o => o.Inf.Equals(item.Inf)).ToList();
            // Participle and gerund rows are taken whatever tense was selected, so every tab set
            // can carry them.
            var participleRows = verbRows.Where(o => o.Name.Equals("PARTICIPIO")).ToList();
            var gerundRows = verbRows.Where(o => o.Name.Equals("GERUNDIO")).ToList();
            // One merged Counter per future page, in display order.
            var tabTenses = new List<Counter>();
            // Assumes at least one row matches the selected tense; `selectedTenseRows[0]` throws on an empty
            // list.
            var mergedRow = new Counter { Inf = selectedTenseRows[0].Inf, Name = selectedTenseRows[0].Name, IsIrreg = selectedTenseRows[0].IsIrreg };
            // One list per person (P1 to P6). Each row of the group appends its value, so variants
            // can be deduplicated and joined afterwards.
            var labert1 = new List<string>();
            var labert2 = new List<string>();
            var labert3 = new List<string>();
            var labert4 = new List<string>();
            var labert5 = new List<string>();
            var labert6 = new List<string>();
            
            // Working copies of one row's six values while they are split; each row overwrites
            // them.
            var p1 = "";
            var p2 = "";
            var p3 = "";
            var p4 = "";
            var p5 = "";
            var p6 = "";

            // `stemLength` is the stem length used to cut each stored form. For the stem "parl" it is
            // 4, so "parlo".Substring(4) gives "o".
            var stemLength = stem.Length;

            // A tense can have several stored rows, one per variant, and every one contributes a
            // value to each person.
            foreach (var tenseRow in selectedTenseRows)
            {
                p1 = tenseRow.P1;
                p2 = tenseRow.P2;
                p3 = tenseRow.P3;
                p4 = tenseRow.P4;
                p5 = tenseRow.P5;
                p6 = tenseRow.P6;

                // Forces avere's imperfect to be handled as regular, so its forms get split at the
                // stem. The change is made on the row object itself. `mergedRow` was seeded from
                // the first row before this assignment, so its sum can still be non-zero; the
                // title's star test therefore also matches avere imperfetto by name.
                if (viewModel.counter.Inf.Equals("avere") && viewModel.counter.Name.Equals("IND. IMPERFETTO"))
                    tenseRow.IsIrreg = 0;

                if (tenseRow.IsIrreg == 0)
                {
                    // A regular form is rebuilt as stem + optional dash + the part after the stem:
                    // "parlo" becomes "parl-o". Each non-empty form must be at least `stemLength`
                    // characters long.
                    p1 = !string.IsNullOrEmpty(p1) ? stem + dash + p1.Substring(stemLength) : p1;
                    // Participle and gerund rows use P2–P6 for other data (auxiliary code,
                    // preposition text, meaning, translations). Only their P1 is a verb form that
                    // can be split.
                    if (!tenseRow.Name.Equals("GERUNDIO") && !tenseRow.Name.Equals("PARTICIPIO"))
                    {
                        p2 = !string.IsNullOrEmpty(p2) ? stem + dash + p2.Substring(stemLength) : p2;
                        p3 = !string.IsNullOrEmpty(p3) ? stem + dash + p3.Substring(stemLength) : p3;
                        p4 = !string.IsNullOrEmpty(p4) ? stem + dash + p4.Substring(stemLength) : p4;
                        p5 = !string.IsNullOrEmpty(p5) ? stem + dash + p5.Substring(stemLength) : p5;
                        p6 = !string.IsNullOrEmpty(p6) ? stem + dash + p6.Substring(stemLength) : p6;
                    }
                }

                // Null or empty values are appended too; after Distinct they collapse into one
                // empty entry.
                labert1.Add(p1);
                labert2.Add(p2);
                labert3.Add(p3);
                labert4.Add(p4);
                labert5.Add(p5);
                labert6.Add(p6);
                // Adds every variant's flag, so one irregular variant makes the whole tense count
                // as irregular.
                mergedRow.IsIrreg += tenseRow.IsIrreg;
            }

            // Distinct drops repeated forms before the join. Two rows "parl-o" and "parl-o" give
            // "parl-o", while "x" and "y" give "x | y". A null or empty entry still takes a slot,
            // so "x" and "" give "x | ".
            mergedRow.P1 = string.Join(" | ", labert1.Distinct().ToArray());
            mergedRow.P2 = string.Join(" | ", labert2.Distinct().ToArray());
            mergedRow.P3 = string.Join(" | ", labert3.Distinct().ToArray());
            mergedRow.P4 = string.Join(" | ", labert4.Distinct().ToArray());
            mergedRow.P5 = string.Join(" | ", labert5.Distinct().ToArray());
            mergedRow.P6 = string.Join(" | ", labert6.Distinct().ToArray());

            // Covers a page opened on the participle itself. The participle block below is then
            // skipped, so these two values come only from here.
            if (mergedRow.Name.Equals("PARTICIPIO")) 
            {
                // In a participle row, P6 feeds the preposition block (split on '|' later) and P5
                // carries the auxiliary code read by the switch on `auxiliary`.
                prepositionText = mergedRow.P6;
                auxiliary = mergedRow.P5;
            }

            if (mergedRow.Name.Equals("GERUNDIO"))
            {
                // In a gerund row, P6 is the meaning and P2–P5 are dictionary translations (P5 ES,
                // P4 FR, P3 DE, P2 PT). They must be added in the order ES, FR, DE, PT, matching the
                // `pronoms` list built in the GENERAL block, because the two lists are paired by index.
                meaning = mergedRow.P6;
                
                if (Preferences.Get("comrentetecivEs1_IsUnlockDictEs", false))
                    labert.Add(mergedRow.P5);
                
                if (Preferences.Get("comrentetecivEs1_IsUnlockDictFr", false))
                    labert.Add(mergedRow.P4);
                
                if (Preferences.Get("comrentetecivEs1_IsUnlockDictDe", false))
                    labert.Add(mergedRow.P3);
                
                if (Preferences.Get("comrentetecivEs1_IsUnlockDictPt", false))
                    labert.Add(mergedRow.P2);
            }
            

            // The selected tense is always the first entry of `tabTenses`, so it becomes the first tab; a
            // selected participle or gerund is not added twice below.
            tabTenses.Add(mergedRow);

            // The participle group follows right after the selected tense. This keeps participle
            // and gerund adjacent in `tabTenses`, which the GENERAL block depends on.
            if (participleRows.Count > 0 && !item.Name.Equals("PARTICIPIO"))
            {
                // Merges the participle rows like the selected tense, but splits only P1, because
                // the other fields hold data rather than person forms.
                mergedRow = new Counter
                     { Inf = participleRows[0].Inf, Name = participleRows[0].Name, IsIrreg = participleRows[0].IsIrreg };
                labert1 = new List<string>();
                labert2 = new List<string>();
                labert3 = new List<string>();
                labert4 = new List<string>();
                labert5 = new List<string>();
                labert6 = new List<string>();

                foreach (var tenseRow in participleRows)
                {
                    p1 = tenseRow.P1;
                    p2 = tenseRow.P2;
                    p3 = tenseRow.P3;
                    p4 = tenseRow.P4;
                    p5 = tenseRow.P5;
                    p6 = tenseRow.P6;

                    if (tenseRow.IsIrreg == 0) p1 = !string.IsNullOrEmpty(p1) ? stem + dash + p1.Substring(stemLength) : p1;

                    labert1.Add(p1);
                    labert2.Add(p2);
                    labert3.Add(p3);
                    labert4.Add(p4);
                    labert5.Add(p5);
                    labert6.Add(p6);
                    mergedRow.IsIrreg += tenseRow.IsIrreg;
                }

                mergedRow.P1 = string.Join(" | ", labert1.Distinct().ToArray());
                mergedRow.P2 = string.Join(" | ", labert2.Distinct().ToArray());
                mergedRow.P3 = string.Join(" | ", labert3.Distinct().ToArray());
                mergedRow.P4 = string.Join(" | ", labert4.Distinct().ToArray());
                mergedRow.P5 = string.Join(" | ", labert5.Distinct().ToArray());
                mergedRow.P6 = string.Join(" | ", labert6.Distinct().ToArray());

            
                // These replace the placeholders. P5 is later mapped to an auxiliary name, and P6
                // is split into preposition text on the GENERAL page.
                prepositionText = mergedRow.P6;
                auxiliary = mergedRow.P5;
            
                // `_participio` keeps the merged participle text, dashes included. Every
                // person-tense page later strips the dashes and builds the compound forms from it.
                // When the verb has no participle row and the page was not opened on the
                // participle, the field keeps whatever value it already had.
                this._participio = mergedRow.P1;

                tabTenses.Add(mergedRow);
            }

            // Mirrors the selected-gerund branch above for a page opened on another tense. Only
            // one of the two runs, so `labert` is filled once.
            if (gerundRows.Count > 0 && !item.Name.Equals("GERUNDIO"))
            {
                mergedRow = new Counter
                     { Inf = gerundRows[0].Inf, Name = gerundRows[0].Name, IsIrreg = gerundRows[0].IsIrreg };
                labert1 = new List<string>();
                labert2 = new List<string>();
                labert3 = new List<string>();
                labert4 = new List<string>();
                labert5 = new List<string>();
                labert6 = new List<string>();

                foreach (var tenseRow in gerundRows)
                {
                    p1 = tenseRow.P1;
                    p2 = tenseRow.P2;
                    p3 = tenseRow.P3;
                    p4 = tenseRow.P4;
                    p5 = tenseRow.P5;
                    p6 = tenseRow.P6;

                    if (tenseRow.IsIrreg == 0) p1 = !string.IsNullOrEmpty(p1) ? stem + dash + p1.Substring(stemLength) : p1;

                    labert1.Add(p1);
                    labert2.Add(p2);
                    labert3.Add(p3);
                    labert4.Add(p4);
                    labert5.Add(p5);
                    labert6.Add(p6);
                    mergedRow.IsIrreg += tenseRow.IsIrreg;
                }

                mergedRow.P1 = string.Join(" | ", labert1.Distinct().ToArray());
                mergedRow.P2 = string.Join(" | ", labert2.Distinct().ToArray());
                mergedRow.P3 = string.Join(" | ", labert3.Distinct().ToArray());
                mergedRow.P4 = string.Join(" | ", labert4.Distinct().ToArray());
                mergedRow.P5 = string.Join(" | ", labert5.Distinct().ToArray());
                mergedRow.P6 = string.Join(" | ", labert6.Distinct().ToArray());

                meaning = mergedRow.P6;
                
                if (Preferences.Get("comrentetecivEs1_IsUnlockDictEs", false))
                    labert.Add(mergedRow.P5);
                
                if (Preferences.Get("comrentetecivEs1_IsUnlockDictFr", false))
                    labert.Add(mergedRow.P4);
                
                if (Preferences.Get("comrentetecivEs1_IsUnlockDictDe", false))
                    labert.Add(mergedRow.P3);
                
                if (Preferences.Get("comrentetecivEs1_IsUnlockDictPt", false))
                    labert.Add(mergedRow.P2);
                
                tabTenses.Add(mergedRow);
            }
            

            // Participle and gerund rows are left out because they already have their own merged
            // rows. Every other tense of the verb is regrouped by name inside the loop.
            var otherTenseRows = verbRows.Where(o => !o.Name.Equals("PARTICIPIO") && !o.Name.Equals("GERUNDIO")).ToList();
            // `tenses` fixes the order of the remaining tabs. A name with no rows for this verb
            // produces no merged row and so no tab.
            foreach (var curTense in tenses)
            {
                // The selected tense is skipped because it already sits first in `tabTenses`.
                if (!curTense.Equals(viewModel.counter.Name))
                {
                    // Fresh lists and a fresh merged row for each name, so nothing carries over
                    // from the previous tense.
                    labert1 = new List<string>();
                    labert2 = new List<string>();
                    labert3 = new List<string>();
                    labert4 = new List<string>();
                    labert5 = new List<string>();
                    labert6 = new List<string>();
                    // IsIrreg is not seeded from a row here, so the sum counts each row once. Inf
                    // is never assigned on this merged row, and Name is set only once rows are
                    // found.
                    mergedRow = new Counter();

                    // Rows of this name only; `otherTenseRows` is scanned once for each name in
                    // `tenses`.
                    var curTenses = new List<Counter>();
                    curTenses.AddRange(otherTenseRows.Where(o => o.Name.Equals(curTense)));
                    
                    foreach (var tenseRow in curTenses)
                    {
                        p1 = tenseRow.P1;
                        p2 = tenseRow.P2;
                        p3 = tenseRow.P3;
                        p4 = tenseRow.P4;
                        p5 = tenseRow.P5;
                        p6 = tenseRow.P6;

                        // Same forced-regular rule as for the selected tense, applied when avere's
                        // imperfect is one of the other tabs.
                        if (viewModel.counter.Inf.Equals("avere") && curTense.Equals("IND. IMPERFETTO"))
                            tenseRow.IsIrreg = 0;

                        // In these tenses all six fields are person forms, so all six are split
                        // when the row is regular.
                        if (tenseRow.IsIrreg == 0)
                        {
                            p1 = !string.IsNullOrEmpty(p1) ? stem + dash + p1.Substring(stemLength) : p1;
                            p2 = !string.IsNullOrEmpty(p2) ? stem + dash + p2.Substring(stemLength) : p2;
                            p3 = !string.IsNullOrEmpty(p3) ? stem + dash + p3.Substring(stemLength) : p3;
                            p4 = !string.IsNullOrEmpty(p4) ? stem + dash + p4.Substring(stemLength) : p4;
                            p5 = !string.IsNullOrEmpty(p5) ? stem + dash + p5.Substring(stemLength) : p5;
                            p6 = !string.IsNullOrEmpty(p6) ? stem + dash + p6.Substring(stemLength) : p6;
                        }

                        labert1.Add(p1);
                        labert2.Add(p2);
                        labert3.Add(p3);
                        labert4.Add(p4);
                        labert5.Add(p5);
                        labert6.Add(p6);
                        mergedRow.IsIrreg += tenseRow.IsIrreg;
                    }

                    // A name with no rows leaves `mergedRow` empty, and it is dropped rather than
                    // added.
                    if (curTenses.Count > 0)
                    {
                        mergedRow.P1 = string.Join(" | ", labert1.Distinct().ToArray());
                        mergedRow.P2 = string.Join(" | ", labert2.Distinct().ToArray());
                        mergedRow.P3 = string.Join(" | ", labert3.Distinct().ToArray());
                        mergedRow.P4 = string.Join(" | ", labert4.Distinct().ToArray());
                        mergedRow.P5 = string.Join(" | ", labert5.Distinct().ToArray());
                        mergedRow.P6 = string.Join(" | ", labert6.Distinct().ToArray());

                        mergedRow.Name = curTense;
                        tabTenses.Add(mergedRow);
                    }
                }
            }

            // Maps the participle's stored code to the auxiliary shown: "1" gives "essere" and "2"
            // gives both. A merged value such as "0 | 1" from two participle rows, or the "-aux-"
            // placeholder, matches no case. The default then picks "essere" for any infinitive
            // ending in "rsi", and "avere" for everything else.
            switch (auxiliary)
            {
                case "0": auxiliary = "avere"; break;
                case "1": auxiliary = "essere"; break;
                case "2": auxiliary = "avere / essere"; break;
                default:
                    if (viewModel.counter.Inf.EndsWith("rsi"))
                        auxiliary = "essere";
                    else
                        auxiliary = "avere";

                    break;
            }

            // State carried from one page to the next. The previous row's name, form, model ending
            // and irregularity flag let the second of an adjacent participle/gerund pair build the
            // GENERAL page. `isGeneral` tells the code at the end of the loop to title that page
            // GENERAL.
            var previousTense = "";
            var isGeneral = false;
            var pairedTense = "";
            var pairedForm = "";
            var pairedEnding = "";
            var pairedIrregular = 0;

            // Added to the compound-tense text built at the start of each page whenever the
            // auxiliary is anything other than plain "avere", including "avere / essere".
            var essereNote = "";

            if (!"avere".Equals(auxiliary))
                essereNote = "Note that the participle will either keep its original -o ending or change to -a, -i or -e when " +
                               "the auxiliary is <essere>. ";

            // `tenseCount` counts the tenses built so far. The free-version cutoff further down uses it.
            int tileRow = 1, tileCol = 1, tenseCount = 0;
            // Each merged row becomes one page, and `tenseCount` is its 1-based position.
            foreach (var r in tabTenses)
            {
                tenseCount += 1;

                // The grammar texts are read from a util object that is created and populated anew
                // on every pass.
                var Util = new util();
                Util.PopulateGrammar();
                
                // The four texts are fields of the page and are reset for each tab before the
                // switch fills them. BuildGridGrammar receives them as a list in the order
                // bgrammar, bgrammar1, bgrammar2, bgrammar3.
                bgrammar1 = "";
                bgrammar = "-";
                bgrammar3 = "A compound tense is formed using <avere> or <essere> as an " +
                            "auxiliary or helping verb + the past participle (participio). " +
                            essereNote + "The English equivalent of this particular tense is ";
                                
                bgrammar2 = "";

                // The T-numbers of util do not follow the order of the cases: IND. IMPERFETTO
                // reads T2 and IND. PASSATO REMOTO reads T3. A name that is not listed gets "-"
                // and empty texts.
                switch (r.Name)
                {
                    case "IND. PRESENTE":
                        bgrammar1 = Util.T1bgrammar1;
                        bgrammar = Util.T1bgrammar;

                        bgrammar3 += "' I have spoken (ho parlato) '.          ";
                        bgrammar2 = Util.T1bgrammar2;
                        bgrammar3 = Util.T1bgrammar3;
                        break;

                    case "IND. PASSATO REMOTO":
                        bgrammar1 = Util.T3bgrammar1;
                        bgrammar = Util.T3bgrammar;

                        bgrammar3 += "' I had spoken (ebbi parlato) '.         ";
                        bgrammar2 = Util.T3bgrammar2;
                        bgrammar3 = Util.T3bgrammar3;
                        break;

                    case "IND. IMPERFETTO":
                        bgrammar1 = Util.T2bgrammar1;
                        bgrammar = Util.T2bgrammar;

                        bgrammar3 += "' I had spoken (avevo parlato) '.        ";
                        bgrammar2 = Util.T2bgrammar2;
                        bgrammar3 = Util.T2bgrammar3;
                        break;

                    case "IND. FUTURO":
                        bgrammar1 = Util.T4bgrammar1;
                        bgrammar = Util.T4bgrammar;
                       
                        bgrammar3 += "' I will have spoken (avrò parlato) '.   ";
                        bgrammar2 = Util.T4bgrammar2;
                        bgrammar3 = Util.T4bgrammar3;
                        break;

                    case "IND. CONDIZIONALE":
                        bgrammar1 = Util.T5bgrammar1;
                        bgrammar = Util.T5bgrammar;

                        bgrammar3 += "' I would have spoken (avrei parlato) '. ";
                        bgrammar2 = Util.T5bgrammar2;
                        bgrammar3 = Util.T5bgrammar3;
                        break;

                    case "CONG. PRESENTE":
                        bgrammar1 = Util.T6bgrammar1;
                        bgrammar = Util.T6bgrammar;

                        bgrammar3 += "' I may have spoken (abbia parlato) '.   ";
                        bgrammar2 = Util.T6bgrammar2;
                        bgrammar3 = Util.T6bgrammar3;
                        break;

                    case "CONG. IMPERFETTO":
                        bgrammar1 = Util.T7bgrammar1;
                        bgrammar = Util.T7bgrammar;
                        bgrammar2 = Util.T7bgrammar2;
                        bgrammar3 = Util.T7bgrammar3;
                        break;

                    // Participle and gerund share two fixed lines on how progressive and compound
                    // tenses are built, with no longer texts.
                    case "PARTICIPIO":
                    case "GERUNDIO":
                        bgrammar1 = "progressive tense = stare + gerundio";
                        bgrammar = "compound tense = avere/essere + participio";
                        bgrammar3 = bgrammar2 = "";
                        break;

                    case "IMPERATIVO":
                        bgrammar1 = Util.T9bgrammar1;
                        bgrammar = Util.T9bgrammar;
                        bgrammar2 = Util.T9bgrammar2;
                        bgrammar3 = Util.T9bgrammar3;
                        break;

                    default:
                        bgrammar = "-";
                        bgrammar3 = bgrammar2 = bgrammar1 = "";
                        break;
                }

                // In the free version, the first text is cut to its first word plus " ...": "Used
                // to describe" becomes "Used ...". A text without a space, an empty one included,
                // becomes "...". The two longer texts are cleared.
                if (!App.IsPro)
                {
                    var spacePos = bgrammar1.IndexOf(" ");

                    if (spacePos != -1)
                        bgrammar1 = bgrammar1.Substring(0, spacePos) + " ...";
                    else
                        bgrammar1 = "...";

                    bgrammar3 = bgrammar2 = "";
                }

                // Second grid of a page. It holds either the compound-tense conjugation of a
                // simple tense, or the auxiliary, meaning, translations and preposition of the
                // GENERAL page. It gets columns and rows only in the branch that fills it;
                // otherwise it stays empty and is not added to `slo`.
                var chartLayoutTile = new Grid
                {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Start,
                    Padding = new Thickness(10, 0, 10, 0),
                    Margin = new Thickness(0, 10, 0, 10),
                    IsVisible = true,
                };
                
                // Shared definitions for the tile: `_c0` is auto-sized, `_c1` takes the rest, and
                // `_r0`–`_r6` are auto rows. Cells go into column 1, leaving the auto column 0
                // empty. Each branch adds each definition at most once.
                var _c0 = new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto), };
                var _c1 = new ColumnDefinition { Width = new GridLength(8, GridUnitType.Star), };
                
                var _r0 = new RowDefinition { Height = new GridLength(1, GridUnitType.Auto), };
                var _r1 = new RowDefinition { Height = new GridLength(1, GridUnitType.Auto), };
                var _r2 = new RowDefinition { Height = new GridLength(1, GridUnitType.Auto), };
                var _r3 = new RowDefinition { Height = new GridLength(1, GridUnitType.Auto), };
                var _r4 = new RowDefinition { Height = new GridLength(1, GridUnitType.Auto), };
                var _r5 = new RowDefinition { Height = new GridLength(1, GridUnitType.Auto), };
                var _r6 = new RowDefinition { Height = new GridLength(1, GridUnitType.Auto), };

                // Header label of the compound-tense tile; the six labels after it hold the io to
                // loro compound forms.
                var lblspiegel = new Label
                {
                    Text = "", Margin = new Thickness(5, 0, 0, 5), FontSize = 12,
                    HorizontalOptions = LayoutOptions.StartAndExpand, LineBreakMode = LineBreakMode.WordWrap,
                    VerticalTextAlignment = TextAlignment.Center, FontAttributes = FontAttributes.Bold,
                };

                var lblspiegel1 = new Label
                {
                    Text = "", Margin = new Thickness(5, 2, 0, 2), FontSize = 16,
                    HorizontalOptions = LayoutOptions.StartAndExpand, LineBreakMode = LineBreakMode.WordWrap,
                    VerticalTextAlignment = TextAlignment.Center,
                };

                var lblspiegel2 = new Label
                {
                    Text = "", Margin = new Thickness(5, 2, 0, 2), FontSize = 16,
                    HorizontalOptions = LayoutOptions.StartAndExpand, LineBreakMode = LineBreakMode.WordWrap,
                    VerticalTextAlignment = TextAlignment.Center,
                };

                var lblspiegel3 = new Label
                {
                    Text = "", Margin = new Thickness(5, 2, 0, 2), FontSize = 16,
                    HorizontalOptions = LayoutOptions.StartAndExpand, LineBreakMode = LineBreakMode.WordWrap,
                    VerticalTextAlignment = TextAlignment.Center,
                };

                var lblspiegel4 = new Label
                {
                    Text = "", Margin = new Thickness(5, 2, 0, 2), FontSize = 16,
                    HorizontalOptions = LayoutOptions.StartAndExpand, LineBreakMode = LineBreakMode.WordWrap,
                    VerticalTextAlignment = TextAlignment.Center,
                };

                var lblspiegel5 = new Label
                {
                    Text = "", Margin = new Thickness(5, 2, 0, 2), FontSize = 16,
                    HorizontalOptions = LayoutOptions.StartAndExpand, LineBreakMode = LineBreakMode.WordWrap,
                    VerticalTextAlignment = TextAlignment.Center,
                };

                var lblspiegel6 = new Label
                {
                    Text = "", Margin = new Thickness(5, 2, 0, 2), FontSize = 16,
                    HorizontalOptions = LayoutOptions.StartAndExpand, LineBreakMode = LineBreakMode.WordWrap,
                    VerticalTextAlignment = TextAlignment.Center,
                };

                // `slo` stacks the conjugation chart and, where filled, the tile. `sloWeb` is a
                // field replaced for each page; it receives the grammar block and is stored in
                // `_tenseOrder`, so earlier pages keep their own block.
                var slo = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Start,
                    Padding = new Thickness(10, 0, 10, 0), Margin = new Thickness(0, 10, 0, 10),
                };
                sloWeb = new StackLayout
                {
                  VerticalOptions = LayoutOptions.Start, Padding = new Thickness(10, 0, 10, 0), Margin = new Thickness(0, 10, 0, 10), };
                
                var itemsSource = new List<Counter>();

                // Only the first returned row of the model verb is used. Its P1–P6 are the regular
                // endings shown in light gray when the cross-check preference is on.
                foreach (var ending in await ShowQryResults_ItemDetailView(modelVerb, r.Name, "0"))
                    itemsSource.Add(ending);

                // The indexer throws if the query returns no row for this model verb and tense
                // name.
                var regular = itemsSource[0];

                // For "rre" and "rrsi" verbs, the first letter of each future and conditional
                // model ending is replaced with "r", so an ending "erò" becomes "rrò". Every P1–P6
                // of the model row must be non-empty here, since Substring(1) throws on an empty
                // string. The change is made on the returned row itself.
                if (verbEnding == "rre" || verbEnding == "rrsi")
                    if (r.Name == "IND. FUTURO" || r.Name == "IND. CONDIZIONALE")
                    {
                        regular.P1 = "r" + regular.P1.Substring(1); // abitare->abiterrà=>avEre->averrà
                        regular.P2 = "r" + regular.P2.Substring(1);
                        regular.P3 = "r" + regular.P3.Substring(1);
                        regular.P4 = "r" + regular.P4.Substring(1);
                        regular.P5 = "r" + regular.P5.Substring(1);
                        regular.P6 = "r" + regular.P6.Substring(1);
                    }

                // Resets the chart coordinates that the previous page advanced.
                tag0 = 0; tag1 = 1; tag2 = 0; tag3 = 2; tag4 = 3;

                // Four columns: a 5:10 star split for pronoun and form, then two auto columns for
                // the icons and gray endings.
                var chartLayout = new Grid
                {
                    HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Start, Padding = new Thickness(10, 0, 10, 0), Margin = new Thickness(0, 0, 0, 0),
                    IsVisible = true,
                };

                // The chart is the first child of `slo`, and the tile, when used, is added after
                // it.
                slo.Children.Add(chartLayout);

                var c0 = new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star), };
                chartLayout.ColumnDefinitions.Add(c0);
                var c1 = new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star), };
                chartLayout.ColumnDefinitions.Add(c1);
                chartLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                chartLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });

                string tenseTitle = r.Name;
                
                // A trailing " *" marks a regular tense. By precedence, the test reads (avere and
                // IND. IMPERFETTO) or IsIrreg == 0, so avere's imperfect gets the star whatever
                // its merged sum.
                if (r.Inf == "avere" && r.Name == "IND. IMPERFETTO" || r.IsIrreg == 0)
                    tenseTitle += " *";

                // Title row. Two more rows follow, and the person-tense branch adds five, making
                // eight 30-unit rows against the seven it uses (title plus six persons).
                chartLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30, GridUnitType.Absolute) });

                // Title inside the page content, separate from the tab title set at the end of the
                // loop.
                var tenseLabel = new Label
                {
                    Text = tenseTitle, Margin = new Thickness(0, 2, 0, 0), FontSize = 12,
                    HorizontalOptions = LayoutOptions.StartAndExpand, LineBreakMode = LineBreakMode.WordWrap,
                    FontAttributes = FontAttributes.Bold,
                };

                chartLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30, GridUnitType.Absolute) });
                chartLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30, GridUnitType.Absolute) });

                // Starts as the "io" pronoun. On participle and gerund pages its text is replaced
                // by the form itself.
                var P1l = new Label
                {
                    Text = "io", Margin = new Thickness(5, 2, 0, 2), FontSize = 16,
                    HorizontalOptions = LayoutOptions.StartAndExpand, LineBreakMode = LineBreakMode.TailTruncation,
                    VerticalTextAlignment = TextAlignment.Center,
                };

                // Reused for every background stripe. Each stripe is a full-width box plus a box
                // under the left label, and both forward taps like the text does.
                BoxView boxView = null;
                
                // Participle and gerund get a single-form layout; every other tense gets the
                // six-person chart with the compound tile.
                if (r.Name.Equals("GERUNDIO") || r.Name.Equals("PARTICIPIO"))
                {
                    // Refreshes `_participio` from the row being drawn. A page opened on the
                    // participle is first in order, so it sets the field before any later compound
                    // tile reads it.
                    if (r.Name.Equals("PARTICIPIO")) this._participio = r.P1;

                    // The single form occupies the label that holds "io" on person-tense pages.
                    P1l.Text = r.P1;

                    // The GENERAL layout is built only when participle and gerund come one after
                    // the other, in either order. It reads `pairedTense`, `pairedForm`, `pairedEnding`
                    // and `pairedIrregular`, which were saved from the previous iteration.
                    if (r.Name.Equals("GERUNDIO") && previousTense.Equals("PARTICIPIO") || r.Name.Equals("PARTICIPIO") && previousTense.Equals("GERUNDIO"))
                    {
                        // Row index within the GENERAL chart, starting at the top; `tenseLabel` is
                        // not placed on this page.
                        var rowInt = 0;
                        
                        // Each GENERAL row adds one more 30-unit definition before it is filled.
                        chartLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30, GridUnitType.Absolute) });
                        
                        chartLayout.Children.Add(new Label
                        {
                            Text = "GENERAL",
                            Margin = new Thickness(0, 2, 0, 5), FontSize = 12, HorizontalOptions = LayoutOptions.StartAndExpand, LineBreakMode = LineBreakMode.WordWrap,
                            FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.End,
                        }, tag0, rowInt++);

                        // Shows the infinitive split at the stem. "parlare" with the dash on gives
                        // "parl-are" and with it off "parlare"; "lavarsi" gives "lav-arsi".
                        var splitInfinitive = stem + dash + viewModel.counter.Inf.Substring(stemLength);
                        
                        chartLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30, GridUnitType.Absolute) });
                        
                        // Also the first entry of the label list handed to every tap on this page.
                        var InfEn = new Label
                        {
                            Text = splitInfinitive,
                            Margin = new Thickness(5, 2, 0, 2), FontSize = 16, HorizontalOptions = LayoutOptions.StartAndExpand, LineBreakMode = LineBreakMode.WordWrap,
                            VerticalTextAlignment = TextAlignment.Center,
                        };

                        // Gray full-width stripe for the infinitive row. Its four tap targets all
                        // call OnLabelClicked with InfEn, the shared label list and the extra
                        // argument 2.
                        boxView = new BoxView { Color = Color.FromRgb(240, 240, 240) };

                        chartLayout.Children.Add(boxView, tag0, rowInt);
                        Grid.SetColumnSpan(boxView, 4);
                        var boxViewLblInf = new BoxView { Color = Color.FromRgb(240, 240, 240) };
                        chartLayout.Children.Add(boxViewLblInf, tag0, rowInt);

                        var gerInf = new Label
                        { Text = "INFINITIVO", Margin = new Thickness(5, 2, 0, 2), FontSize = 14, HorizontalOptions = LayoutOptions.StartAndExpand, LineBreakMode = LineBreakMode.TailTruncation,
                          VerticalTextAlignment = TextAlignment.Center, FontAttributes = FontAttributes.Bold
                        };
                        
                        chartLayout.Children.Add(gerInf, tag0, rowInt);
                        chartLayout.Children.Add(InfEn, tag1, rowInt);

                        // Label list passed to every OnLabelClicked call of this page: infinitive,
                        // previous form, current form.
                        var labels = new List<Label>();

                        var P1lb = new Label
                        {
                            Text = pairedForm, Margin = new Thickness(5, 2, 0, 2), FontSize = 16, HorizontalOptions = LayoutOptions.StartAndExpand,
                            LineBreakMode = LineBreakMode.WordWrap, VerticalTextAlignment = TextAlignment.Center,
                        };

                        // Bold title label for the current form, placed in the third form row.
                        var currentTenseLabel = new Label
                        {
                            Text = "", Margin = new Thickness(5, 2, 0, 2), FontSize = 15, HorizontalOptions = LayoutOptions.StartAndExpand,
                            LineBreakMode = LineBreakMode.TailTruncation, VerticalTextAlignment = TextAlignment.Center, FontAttributes = FontAttributes.Bold,
                        };

                        labels.Add(InfEn);
                        labels.Add(P1lb);
                        labels.Add(P1l);

                        boxView.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { OnLabelClicked(InfEn, labels, speakerSettings, 2); }) });
                        InfEn.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { OnLabelClicked(InfEn, labels, speakerSettings, 2); }) });
                        boxViewLblInf.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { OnLabelClicked(InfEn, labels, speakerSettings, 2); }) });
                        gerInf.GestureRecognizers.Add(new TapGestureRecognizer
                        {
                            Command = new Command(() =>
                            {
                                OnLabelClicked(InfEn, labels, speakerSettings, 2);
                            }),
                        });

                        // The gray cross-check shows the infinitive ending, such as "-are" or
                        // "-arsi".
                        if (Preferences.Get("comrentetecivEs1_IsRegVerbShowEndingCrossCheck", false))
                            chartLayout.Children.Add(new Label
                            {
                                Text = "-" + verbEnding, Margin = new Thickness(0, 2, 10, 2), FontSize = 16,
                                HorizontalOptions = LayoutOptions.StartAndExpand, LineBreakMode = LineBreakMode.WordWrap,
                                TextColor = Color.LightGray, VerticalTextAlignment = TextAlignment.Center,
                            }, tag4, rowInt);

                        // Moves to the next chart row after each GENERAL row is filled.
                        rowInt += 1;

                        // The second row shows the previous page's form (participle or gerund),
                        // titled with that page's name.
                        var ausGrammar = pairedTense;
                        // `pairedIrregular` is the IsIrreg sum of the previous form, so 0 means regular
                        // and earns the star.
                        if (pairedIrregular == 0) ausGrammar += " *";
                        
                        chartLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30, GridUnitType.Absolute) });
                        
                        // This row uses the default color, which gives the gray, default, gray
                        // striping of the three form rows.
                        boxView = new BoxView { Color = Color.Default };

                        chartLayout.Children.Add(boxView, tag0, rowInt);
                        Grid.SetColumnSpan(boxView, 4);
                        var boxViewLblParticipio = new BoxView { Color = Color.Default };
                        chartLayout.Children.Add(boxViewLblParticipio, tag0, rowInt);
                        
                        var gerAus = new Label
                        {
                            Text = ausGrammar, Margin = new Thickness(5, 2, 0, 2), FontSize = 15, HorizontalOptions = LayoutOptions.StartAndExpand, LineBreakMode = LineBreakMode.TailTruncation,
                            VerticalTextAlignment = TextAlignment.Center, FontAttributes = FontAttributes.Bold,
                        };

                        chartLayout.Children.Add(gerAus, tag0, rowInt);
                        chartLayout.Children.Add(P1lb, tag1, rowInt);
                        
                        // Taps on the previous form call OnLabelClicked with the named argument
                        // `algo0` set to true.
                        boxView.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { OnLabelClicked(P1lb, labels, speakerSettings, algo0: true); }) });
                        P1lb.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { OnLabelClicked(P1lb, labels, speakerSettings, algo0: true); }) });
                        boxViewLblParticipio.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { OnLabelClicked(P1lb, labels, speakerSettings, algo0: true); }) });
                        gerAus.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { OnLabelClicked(P1lb, labels, speakerSettings, algo0: true); }) });

                        // Gray ending taken from the previous page's model row.
                        if (Preferences.Get("comrentetecivEs1_IsRegVerbShowEndingCrossCheck", false))
                            chartLayout.Children.Add(new Label
                            {
                                Text = "-" + pairedEnding, Margin = new Thickness(0, 2, 10, 2), FontSize = 16,
                                HorizontalOptions = LayoutOptions.StartAndExpand, LineBreakMode = LineBreakMode.WordWrap,
                                TextColor = Color.LightGray, VerticalTextAlignment = TextAlignment.Center,
                            }, tag4, rowInt);

                        rowInt += 1;

                        // The third row shows the form of the current page, titled with its own
                        // name and star.
                        ausGrammar = r.Name;
                        if (r.IsIrreg == 0) ausGrammar += " *";
                        
                        chartLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30, GridUnitType.Absolute) });
                        boxView = new BoxView { Color = Color.FromRgb(240, 240, 240) };

                        chartLayout.Children.Add(boxView, tag0, rowInt);
                        Grid.SetColumnSpan(boxView, 4);
                        var boxViewLblGerundio = new BoxView { Color = Color.FromRgb(240, 240, 240) };
                        chartLayout.Children.Add(boxViewLblGerundio, tag0, rowInt);
                        currentTenseLabel.Text = ausGrammar;
                        chartLayout.Children.Add(currentTenseLabel, tag0, rowInt);
                        
                        chartLayout.Children.Add(P1l, tag1, rowInt);
                        
                        boxView.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { OnLabelClicked(P1l, labels, speakerSettings); }) });
                        P1l.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { OnLabelClicked(P1l, labels, speakerSettings); }) });
                        boxViewLblGerundio.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { OnLabelClicked(P1l, labels, speakerSettings); }) });
                        currentTenseLabel.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { OnLabelClicked(P1l, labels, speakerSettings); }) });

                        // Gray ending from this page's model row.
                        if (Preferences.Get("comrentetecivEs1_IsRegVerbShowEndingCrossCheck", false))
                            chartLayout.Children.Add(new Label
                            {
                                Text = "-" + regular.P1, Margin = new Thickness(0, 2, 10, 2), FontSize = 16,
                                HorizontalOptions = LayoutOptions.StartAndExpand, LineBreakMode = LineBreakMode.WordWrap,
                                TextColor = Color.LightGray, VerticalTextAlignment = TextAlignment.Center,
                            }, tag4, rowInt);

                        // The auxiliary header and value fill tile rows 0 and 1 in column 1.
                        var auxiliaryHeader = new Label
                        {
                            Text = "L' AUSILIARIO", Margin = new Thickness(0, 2, 0, 5), FontSize = 12,
                            HorizontalOptions = LayoutOptions.StartAndExpand, LineBreakMode = LineBreakMode.WordWrap, FontAttributes = FontAttributes.Bold,
                            VerticalTextAlignment = TextAlignment.End,
                        };

                        var auxiliaryLabel = new Label
                        {
                            Text = auxiliary, Margin = new Thickness(5, 2, 0, 2),
                            FontSize = 16, HorizontalOptions = LayoutOptions.StartAndExpand, LineBreakMode = LineBreakMode.WordWrap,
                            VerticalTextAlignment = TextAlignment.Center,
                        };

                        // Gray stripe behind the auxiliary value, spanning four columns.
                        boxView = new BoxView { Color = Color.FromRgb(240, 240, 240) };
                        
                        // The GENERAL tile starts at row 0, while the compound tile puts its
                        // header at row 0 and its forms from row 1.
                        tileRow = 0;
                        tileCol = 1;
                        
                        chartLayoutTile.ColumnDefinitions.Add(_c0);
                        chartLayoutTile.ColumnDefinitions.Add(_c1);
                        chartLayoutTile.RowDefinitions.Add(_r0);
                        chartLayoutTile.Children.Add(auxiliaryHeader, tileCol, tileRow++);
                        chartLayoutTile.RowDefinitions.Add(_r1);
                        chartLayoutTile.Children.Add(boxView, tileCol, tileRow);
                        Grid.SetColumnSpan(boxView, 4);
                        chartLayoutTile.Children.Add(auxiliaryLabel, tileCol, tileRow++);
                        
                        // `rowInt` is now 4: title in row 0, infinitive, previous form and current
                        // form in rows 1–3. Row 4 is where translations go in the chart.
                        rowInt += 1;

                        // Meanings that begin with "can", "should", "will", "must" or "may" are
                        // shown as stored; any other gets "to " in front, so "speak" becomes "to
                        // speak". The test is a prefix match, so "cancel" also stays as it is.
                        var meaningText = meaning;
                        
                        string shownMeaning = !meaningText.StartsWith("can") && !meaningText.StartsWith("should") && !meaningText.StartsWith("will") &&
                                      !meaningText.StartsWith("must") && !meaningText.StartsWith("may")
                                          ? "to " + meaningText
                                          : meaningText;

                        // The text is set only after the empty check below, so the label ends up
                        // with the cloud marker or the "to " form.
                        var lblMeaning = new Label
                        {
                            Text = "",
                            Margin = new Thickness(5, 2, 0, 2), FontSize = 16,
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            LineBreakMode = LineBreakMode.WordWrap,
                            VerticalTextAlignment = TextAlignment.Center,
                        };

                        // An empty meaning shows a cloud marker, and a tap opens a link built from
                        // the first key and first value of App.webDictUri. The dictionary must
                        // hold at least one entry for ElementAt(0).
                        if (string.IsNullOrEmpty(meaningText))
                        {
                            shownMeaning = "... ☁";
                            var uri = "http://" + App.webDictUri.Keys.ElementAt(0) + "/" + App.webDictUri.Values.ElementAt(0);
                            lblMeaning.GestureRecognizers.Add(new TapGestureRecognizer
                                                              { Command = new Command(() => { Device.OpenUri(new Uri(uri)); }), });
                        }

                        lblMeaning.Text = shownMeaning;

                        var lblSignificato = new Label
                        {
                            Text = "IL SIGNIFICATO",
                            Margin = new Thickness(0, 2, 0, 5), FontSize = 12, HorizontalOptions = LayoutOptions.StartAndExpand, LineBreakMode = LineBreakMode.WordWrap,
                            FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.End,
                        };

                        boxView = new BoxView { Color = Color.FromRgb(240, 240, 240) };
                        
                        // The meaning header and text take tile rows 2 and 3; `_r3` is set to auto
                        // height again before use.
                        chartLayoutTile.RowDefinitions.Add(_r2);
                        chartLayoutTile.Children.Add(lblSignificato, tileCol, tileRow++);
                        _r3.Height = new GridLength(1, GridUnitType.Auto);
                        chartLayoutTile.RowDefinitions.Add(_r3);
                        chartLayoutTile.Children.Add(boxView, tileCol, tileRow);
                        Grid.SetColumnSpan(boxView, 4);
                        chartLayoutTile.Children.Add(lblMeaning, tileCol, tileRow++);
                        Grid.SetColumnSpan(lblMeaning, 4);

                        // Column and row in the chart where translation labels are added before
                        // they go into the tile.
                        var dictCol = 0;
                        var dictRow = rowInt;
                        // Each translation takes the next code, so `pronoms` must be at least as
                        // long as `labert`. Both are built from the same four preferences.
                        var pronoms = new List<string>();

                        if (Preferences.Get("comrentetecivEs1_IsUnlockDictEs", false))
                            pronoms.Add("ES");

                        if (Preferences.Get("comrentetecivEs1_IsUnlockDictFr", false))
                            pronoms.Add("FR");

                        if (Preferences.Get("comrentetecivEs1_IsUnlockDictDe", false))
                            pronoms.Add("DE");
                        
                        if (Preferences.Get("comrentetecivEs1_IsUnlockDictPt", false))
                            pronoms.Add("PT");
    
                        // The translation rows and the preposition rows draw on `_r4`–`_r6` and as
                        // many more definitions as they need, one each, in sequence through `iBaseformIdx`.
                        var rowLayout = new List<RowDefinition>();
    
                        // With four translations, `labert.Count + 2` is 6, so three new
                        // definitions join `_r4`–`_r6`; with none, the three existing ones are
                        // enough. The extra two cover the preposition header and value that come
                        // after the translations.
                        rowLayout.Add(_r4);
                        rowLayout.Add(_r5);
                        rowLayout.Add(_r6);
                        while (rowLayout.Count < labert.Count + 2) rowLayout.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                        int iBaseformIdx = 0, iBaseformIdxTag = 0;
    
                        // One label per translation, in `labert` order.
                        foreach (var curPvis in labert)
                        {
                            var pvis = curPvis;
                            
                            var nLabel = new Label
                            {
                                Text = pvis, Margin = new Thickness(5, 2, 0, 2), FontSize = 16,
                                HorizontalOptions = LayoutOptions.StartAndExpand, LineBreakMode = LineBreakMode.WordWrap,
                                VerticalTextAlignment = TextAlignment.Center,
                            };

                            // The link tap is attached only to empty translations.
                            if (string.IsNullOrEmpty(curPvis))
                            {
                                pvis = "... " + "☁";
                                var uri = "http://" + App.webDictUri.Keys.ElementAt(0) + "/" + App.webDictUri.Values.ElementAt(0);
                                nLabel.GestureRecognizers.Add(new TapGestureRecognizer
                                                              { Command = new Command(() => { Device.OpenUri(new Uri(uri)); }), });
                            }

                            // A translation "hablar" under an unlocked ES shows as "ES - hablar",
                            // and an empty one shows the cloud marker after its code.
                            nLabel.Text = pronoms[iBaseformIdxTag++] + " - " + pvis;
                            
                            boxView = new BoxView { Color = Color.FromRgb(240, 240, 240) };
                            
                            if (!string.IsNullOrEmpty(nLabel.Text))
                            {
                                chartLayout.Children.Add(nLabel, dictCol, dictRow);
                                Grid.SetColumnSpan(nLabel, 4);

                                // Each translation uses the next definition. Afterwards
                                // `iBaseformIdx` points at the first unused one, which the
                                // preposition header takes.
                                rowLayout[iBaseformIdx].Height = new GridLength(1, GridUnitType.Auto);
                                chartLayoutTile.RowDefinitions.Add(rowLayout[iBaseformIdx++]);
                                
                                chartLayoutTile.Children.Add(boxView, tileCol, tileRow);
                                Grid.SetColumnSpan(boxView, 4);
                                chartLayoutTile.Children.Add(nLabel, tileCol, tileRow++);
                            }
                        }

                        // `prepositionText` has the form "prepositions|rest". Without a '|', the whole text
                        // is the rest and the preposition is "-".
                        if (!string.IsNullOrWhiteSpace(prepositionText))
                        {
                            string a, b;
                            
                            // For "di/a|xyz", q is 4, `a` is "di/a" and `b` is "xyz".
                            var q = prepositionText.IndexOf('|');
                            
                            if (-1 == q)
                            {
                                a = "-";
                                b = prepositionText;
                            }
                            else
                            {
                                a = prepositionText.Substring(0, q);
                                b = prepositionText.Substring(q + 1);
                            }

                            // Only a real preposition part produces the two preposition rows; text
                            // without '|' never does.
                            if (!a.Equals("-"))
                            {
                                // Inside this branch `a` is never "-", so the first test below
                                // always passes, and the free version shows the notice in place of
                                // the preposition.
                                if (!App.IsPro)
                                {
                                    if (!a.Equals("-") || a.Equals(" ")) a = "... (PRO Version only)";

                                    if (!string.IsNullOrEmpty(b))
                                    {
                                        q = b.IndexOf('~');

                                        if (-1 < q)
                                        {
                                            b = b.Substring(0, q);
                                            b += "... (PRO Version only)";
                                        }
                                    }
                                }
                                else
                                {
                                    // In the PRO version an empty part shows "N/A" and a blank one
                                    // shows "-".
                                    if (string.IsNullOrEmpty(a)) a = "N/A";
                                    else if (string.IsNullOrEmpty(a.Trim())) a = "-";
                                }

                                // Spaces out the alternatives: "di/a" becomes "di / a".
                                a = string.Join(" / ", a.Split(new char[] { '/' }));

                                var prepositionHeader = new Label
                                {
                                    Text = "LA PREPOSIZIONE",
                                    Margin = new Thickness(0, 2, 0, 5), FontSize = 12, HorizontalOptions = LayoutOptions.StartAndExpand,
                                    LineBreakMode = LineBreakMode.WordWrap, FontAttributes = FontAttributes.Bold,
                                    VerticalTextAlignment = TextAlignment.End,
                                };

                                var prepositionLabel = new Label
                                {
                                    Text = a, Margin = new Thickness(5, 2, 0, 2),
                                    FontSize = 16, HorizontalOptions = LayoutOptions.StartAndExpand, LineBreakMode = LineBreakMode.WordWrap,
                                    VerticalTextAlignment = TextAlignment.Center,
                                };
                                
                                boxView = new BoxView { Color = Color.FromRgb(240, 240, 240) };
                                
                                // Header and value use two consecutive definitions, both within
                                // the `labert.Count + 2` reserved above.
                                chartLayoutTile.RowDefinitions.Add(rowLayout[iBaseformIdx]);
                                chartLayoutTile.Children.Add(prepositionHeader, tileCol, tileRow++);

                                chartLayoutTile.RowDefinitions.Add(rowLayout[++iBaseformIdx]);
                                chartLayoutTile.Children.Add(boxView, tileCol, tileRow);
                                Grid.SetColumnSpan(boxView, 4);
                                chartLayoutTile.Children.Add(prepositionLabel, tileCol, tileRow++);
                            }
                        }
                        else dictRow += 1;

                        // The tile goes below the chart in `slo`.
                        slo.Children.Add(chartLayoutTile);
                        
                        // With three base rows and four GENERAL rows there are 7 definitions, so
                        // `lastRowIndex` is 6 and `rowInt` is 4. The loop removes index 4, then
                        // index 5 of the shortened list, leaving 5 rows.
                        int lastRowIndex = chartLayout.RowDefinitions.Count - 1;
                        
                        if (rowInt < lastRowIndex)
                            for (var rowIndex = rowInt; rowIndex < lastRowIndex; rowIndex++)
                                chartLayout.RowDefinitions.RemoveAt(rowIndex);

                        // Marks this page so it is titled GENERAL and gets a tab.
                        isGeneral = true;
                    }
                    else
                    {
                        // A participle or gerund without its partner next to it shows only its
                        // title and form. Such a page is stored in `lslo` and `_tenseOrder` but
                        // gets no tab.
                        chartLayout.Children.Add(tenseLabel, tag0, tag2++);
                        Grid.SetColumnSpan(tenseLabel, 4);
                        chartLayout.Children.Add(P1l, tag0, tag2);
                    }

                    Grid.SetColumnSpan(P1l, 4);

                    // Kept for the next page, which builds GENERAL if it is the partner form.
                    pairedTense = r.Name;
                    pairedForm = r.P1;
                    pairedEnding = regular.P1;
                    pairedIrregular = r.IsIrreg;

                    // Participle and gerund pages still get a grammar block, which
                    // BuildGridGrammar fills into `sloWeb` from the four texts in this order.
                    var grammar = new List<string>();
                    grammar.Add(bgrammar); grammar.Add(bgrammar1); grammar.Add(bgrammar2); grammar.Add(bgrammar3);

                    BuildGridGrammar(sloWeb, grammar, r.Name, viewModel.counter.Inf);
                }
                else
                {
                    // Edit icon in column 2 of the title row. Tapping it calls OnEditNoteClicked
                    // with this page's tense name, which the lambda captures per iteration.
                    var _pr2 = new Image {
                        Source = "baseline_create_black_18.png",
                        Margin = new Thickness(0, 0, 20, 0),
                        HorizontalOptions = LayoutOptions.End,
                    };

                    chartLayout.Children.Add(_pr2, tag3, tag2);

                    _pr2.GestureRecognizers
                        .Add(new TapGestureRecognizer { Command = new Command(() => { OnEditNoteClicked(r.Name); }) });

                    // Heart in column 3 of the title row, passed to the favourites lookup below.
                    var lblfav = new Label
                    {
                        Text = "♡", Margin = new Thickness(0, 0, 0, 0), FontSize = 18, HorizontalOptions = LayoutOptions.End, LineBreakMode = LineBreakMode.WordWrap,
                        FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Center,
                    };

                    // LoadItemsCommand is reassigned for every page and run straight away.
                    // ShowQryResults_Favourites gets the infinitive, the tense name, "1" and this
                    // label. After the loop the field holds the last page's command.
                    LoadItemsCommand = new Command(() =>
                    {
                        ShowQryResults_Favourites(viewModel.counter.Inf, r.Name, "1", lblfav);
                    });

                    LoadItemsCommand.Execute(null);
                    
                    chartLayout.Children.Add(lblfav, tag4, tag2);
                    
                    // A tap passes the heart label itself to LoadIsFavoriteAsync as the command
                    // parameter.
                    lblfav.GestureRecognizers
                          .Add(new TapGestureRecognizer { Command = new Command(LoadIsFavoriteAsync), CommandParameter = lblfav });
                    
                    // The title takes row 0, and the six persons follow in rows 1 to 6.
                    chartLayout.Children.Add(tenseLabel, tag0, tag2++);
                    Grid.SetColumnSpan(tenseLabel, 4);
                    
                    // Five more rows, completing the eight counted at the first row definition.
                    chartLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30, GridUnitType.Absolute) });
                    chartLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30, GridUnitType.Absolute) });
                    chartLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30, GridUnitType.Absolute) });
                    chartLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30, GridUnitType.Absolute) });
                    chartLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30, GridUnitType.Absolute) });
                    
                    var P1 = reflIo + r.P1; // io/tu/lui/noi/voi/loro
                    var P2 = reflTu + r.P2;
                    var P3 = reflLui + r.P3;
                    var P4 = reflNoi + r.P4;
                    var P5 = reflVoi + r.P5;
                    var P6 = reflLoro + r.P6;

                    // The free version masks every form of the subjunctive and imperative tenses
                    // with a notice.
                    if (!App.IsPro)
                    {
                        if (r.Name.Equals("CONG. PRESENTE")  || r.Name.Equals("CONG. IMPERFETTO") ||
                            r.Name.Equals("IMPERATIVO"))
                        {
                            P1 = P2 = P3 = P4 = P5 = P6 = "... (PRO Version only)";
                        }
                    }

                    // Imperative pages show "-" for io and noi, replacing even the free-version
                    // notice in those two rows.
                    if (r.Name.StartsWith("IMPERATIVO"))
                    {
                        P1 = P4 = "-";
                    }

                    // From here on `P1l` is the bold "io" pronoun label.
                    P1l.FontAttributes = FontAttributes.Bold;
                    
                    // The full-width stripes of the io, lui and voi rows are gray (240, 240, 240);
                    // those of tu, noi and loro use the default color.
                    boxView = new BoxView { Color = Color.FromRgb(240, 240, 240) };
                    
                    chartLayout.Children.Add(boxView, tag0, tag2);
                    Grid.SetColumnSpan(boxView, 4);
                    var boxViewIo = new BoxView { Color = Color.Default };
                    chartLayout.Children.Add(boxViewIo, tag0, tag2);
                    chartLayout.Children.Add(P1l, tag0, tag2);

                    // All six form labels, handed with the tapped one to OnLabelClicked on every
                    // tap.
                    var labels = new List<Label>();

                    // The six form labels show P1–P6 after the reflexive prefix, free-version mask
                    // and imperative dashes have been applied.
                    var pr1N = new Label
                    {
                        Text = P1, Margin = new Thickness(0, 2, 0, 2), FontSize = 16, HorizontalOptions = LayoutOptions.StartAndExpand,
                        LineBreakMode = LineBreakMode.TailTruncation, VerticalTextAlignment = TextAlignment.Center,
                    };

                    var pr2N = new Label
                    {
                        Text = P2, Margin = new Thickness(0, 2, 0, 2), FontSize = 16, HorizontalOptions = LayoutOptions.StartAndExpand,
                        LineBreakMode = LineBreakMode.TailTruncation, VerticalTextAlignment = TextAlignment.Center
                    };

                    var pr3N = new Label
                    {
                        Text = P3, Margin = new Thickness(0, 2, 0, 2), FontSize = 16, HorizontalOptions = LayoutOptions.StartAndExpand,
                        LineBreakMode = LineBreakMode.TailTruncation, VerticalTextAlignment = TextAlignment.Center
                    };

                    var pr4N = new Label
                    {
                        Text = P4, Margin = new Thickness(0, 2, 0, 2), FontSize = 16, HorizontalOptions = LayoutOptions.StartAndExpand,
                        LineBreakMode = LineBreakMode.TailTruncation, VerticalTextAlignment = TextAlignment.Center,
                    };

                    var pr5N = new Label
                    {
                        Text = P5, Margin = new Thickness(0, 2, 0, 2), FontSize = 16, HorizontalOptions = LayoutOptions.StartAndExpand,
                        LineBreakMode = LineBreakMode.TailTruncation, VerticalTextAlignment = TextAlignment.Center,
                    };

                    var pr6N = new Label
                    {
                        Text = P6, Margin = new Thickness(0, 2, 0, 2), FontSize = 16, HorizontalOptions = LayoutOptions.StartAndExpand,
                        LineBreakMode = LineBreakMode.TailTruncation, VerticalTextAlignment = TextAlignment.Center,
                    };
                    
                    // List order follows the persons io to loro.
                    labels.Add(pr1N); labels.Add(pr2N); labels.Add(pr3N); labels.Add(pr4N); labels.Add(pr5N); labels.Add(pr6N);

                    // Each person row has four tap targets: full-width stripe, box under the
                    // pronoun, pronoun and form. All of them call OnLabelClicked with the same
                    // form label.
                    boxView.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() => { OnLabelClicked(pr1N, labels, speakerSettings); }),
                    });

                    pr1N.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() => { OnLabelClicked(pr1N, labels, speakerSettings); }),
                    });

                    boxViewIo.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() => { OnLabelClicked(pr1N, labels, speakerSettings); }),
                    });

                    P1l.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() => { OnLabelClicked(pr1N, labels, speakerSettings); }),
                    });
                    
                    chartLayout.Children.Add(pr1N, tag1, tag2);

                    // Gray regular ending from the model verb, such as "-o", in column 2 of the
                    // same row.
                    if (Preferences.Get("comrentetecivEs1_IsRegVerbShowEndingCrossCheck", false))
                        chartLayout.Children.Add(new Label
                        {
                            Text = "-" + regular.P1, Margin = new Thickness(0, 2, 0, 2), FontSize = 16,
                            HorizontalOptions = LayoutOptions.StartAndExpand, LineBreakMode = LineBreakMode.WordWrap,
                            TextColor = Color.LightGray, VerticalTextAlignment = TextAlignment.Center
                        }, tag3, tag2);

                    tag2 += 1;
                    // Advances to the tu row; the same pattern repeats for each remaining person.
                    var boxView2 = new BoxView { Color = Color.Default };
                    
                    chartLayout.Children.Add(boxView2, tag0, tag2);
                    Grid.SetColumnSpan(boxView2, 4);
                    var boxViewTu = new BoxView { Color = Color.Default };
                    chartLayout.Children.Add(boxViewTu, tag0, tag2);
                    var tu = new Label
                    {
                        Text = "tu", Margin = new Thickness(5, 2, 0, 2), FontSize = 16, HorizontalOptions = LayoutOptions.StartAndExpand,
                        LineBreakMode = LineBreakMode.TailTruncation, FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Center
                    };
                    
                    chartLayout.Children.Add(tu, tag0, tag2);
                    
                    boxView2.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() => { OnLabelClicked(pr2N, labels, speakerSettings); }),
                    });

                    pr2N.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() => { OnLabelClicked(pr2N, labels, speakerSettings); }),
                    });

                    boxViewTu.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() => { OnLabelClicked(pr2N, labels, speakerSettings); }),
                    });

                    tu.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() => { OnLabelClicked(pr2N, labels, speakerSettings); }),
                    });
                    
                    chartLayout.Children.Add(pr2N, tag1, tag2);
                    
                    if (Preferences.Get("comrentetecivEs1_IsRegVerbShowEndingCrossCheck", false))
                        chartLayout.Children.Add(new Label
                        {
                            Text = "-" + regular.P2, Margin = new Thickness(0, 2, 0, 2), FontSize = 16,
                            HorizontalOptions = LayoutOptions.StartAndExpand, LineBreakMode = LineBreakMode.WordWrap,
                            TextColor = Color.LightGray, VerticalTextAlignment = TextAlignment.Center,
                        }, tag3, tag2);

                    tag2 += 1;

                    boxView = new BoxView { Color = Color.FromRgb(240, 240, 240) };
                    
                    chartLayout.Children.Add(boxView, tag0, tag2);
                    Grid.SetColumnSpan(boxView, 4);
                    var boxViewLui = new BoxView { Color = Color.FromRgb(240, 240, 240) };
                    chartLayout.Children.Add(boxViewLui, tag0, tag2);
                    var lui = new Label
                    {
                        Text = "lui/\u200Blei/\u200BLei", Margin = new Thickness(5, 2, 0, 2), FontSize = 16,
                        HorizontalOptions = LayoutOptions.StartAndExpand, LineBreakMode = LineBreakMode.TailTruncation,
                        FontAttributes = FontAttributes.Bold,
                        VerticalTextAlignment = TextAlignment.Center,
                    };
                    
                    chartLayout.Children.Add(lui, tag0, tag2);
                    
                    boxView.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() => { OnLabelClicked(pr3N, labels, speakerSettings); }),
                    });

                    pr3N.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() => { OnLabelClicked(pr3N, labels, speakerSettings); }),
                    });

                    boxViewLui.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() => { OnLabelClicked(pr3N, labels, speakerSettings); }),
                    });

                    lui.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() => { OnLabelClicked(pr3N, labels, speakerSettings); }),
                    });
                    
                    chartLayout.Children.Add(pr3N, tag1, tag2);
                    
                    if (Preferences.Get("comrentetecivEs1_IsRegVerbShowEndingCrossCheck", false))
                        chartLayout.Children.Add(new Label
                        {
                            Text = "-" + regular.P3, Margin = new Thickness(0, 2, 0, 2), FontSize = 16,
                            HorizontalOptions = LayoutOptions.StartAndExpand, LineBreakMode = LineBreakMode.WordWrap,
                            TextColor = Color.LightGray, VerticalTextAlignment = TextAlignment.Center,
                        }, tag3, tag2);

                    tag2 += 1;
                    var boxView4 = new BoxView { Color = Color.Default };

                    chartLayout.Children.Add(boxView4, tag0, tag2);
                    Grid.SetColumnSpan(boxView4, 4);
                    var boxViewNoi = new BoxView { Color = Color.Default };
                    chartLayout.Children.Add(boxViewNoi, tag0, tag2);
                    var noi = new Label
                    {
                        Text = "noi", Margin = new Thickness(5, 2, 0, 2), FontSize = 16, HorizontalOptions = LayoutOptions.StartAndExpand,
                        LineBreakMode = LineBreakMode.TailTruncation, FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Center
                    };
                    
                    chartLayout.Children.Add(noi, tag0, tag2);
                    
                    boxView4.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() => { OnLabelClicked(pr4N, labels, speakerSettings); }),
                    });

                    pr4N.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() => { OnLabelClicked(pr4N, labels, speakerSettings); }),
                    });

                    boxViewNoi.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() => { OnLabelClicked(pr4N, labels, speakerSettings); }),
                    });

                    noi.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() => { OnLabelClicked(pr4N, labels, speakerSettings); }),
                    });
                    
                    chartLayout.Children.Add(pr4N, tag1, tag2);
                    
                    if (Preferences.Get("comrentetecivEs1_IsRegVerbShowEndingCrossCheck", false))
                        chartLayout.Children.Add(new Label
                        {
                            Text = "-" + regular.P4, Margin = new Thickness(0, 2, 0, 2), FontSize = 16,
                            HorizontalOptions = LayoutOptions.StartAndExpand, LineBreakMode = LineBreakMode.WordWrap,
                            TextColor = Color.LightGray, VerticalTextAlignment = TextAlignment.Center
                        }, tag3, tag2);

                    tag2 += 1;
                    
                    boxView = new BoxView { Color = Color.FromRgb(240, 240, 240) };

                    chartLayout.Children.Add(boxView, tag0, tag2);
                    Grid.SetColumnSpan(boxView, 4);
                    var boxViewVoi = new BoxView { Color = Color.FromRgb(240, 240, 240) };
                    chartLayout.Children.Add(boxViewVoi, tag0, tag2);
                    var voi = new Label
                    {
                        Text = "voi", Margin = new Thickness(5, 2, 0, 2), FontSize = 16, HorizontalOptions = LayoutOptions.StartAndExpand,
                        LineBreakMode = LineBreakMode.TailTruncation, FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Center
                    };
                    
                    chartLayout.Children.Add(voi, tag0, tag2);
                    
                    boxView.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() => { OnLabelClicked(pr5N, labels, speakerSettings); }),
                    });

                    pr5N.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() => { OnLabelClicked(pr5N, labels, speakerSettings); }),
                    });

                    boxViewVoi.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() => { OnLabelClicked(pr5N, labels, speakerSettings); }),
                    });

                    voi.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() => { OnLabelClicked(pr5N, labels, speakerSettings); }),
                    });
                    
                    chartLayout.Children.Add(pr5N, tag1, tag2);
                    
                    if (Preferences.Get("comrentetecivEs1_IsRegVerbShowEndingCrossCheck", false))
                        chartLayout.Children.Add(new Label
                        {
                            Text = "-" + regular.P5, Margin = new Thickness(0, 2, 0, 2), FontSize = 16,
                            HorizontalOptions = LayoutOptions.StartAndExpand, LineBreakMode = LineBreakMode.WordWrap,
                            TextColor = Color.LightGray, VerticalTextAlignment = TextAlignment.Center
                        }, tag3, tag2);

                    tag2 += 1;
                    var boxView6 = new BoxView { Color = Color.Default };
                    chartLayout.Children.Add(boxView6, tag0, tag2);
                    Grid.SetColumnSpan(boxView6, 4);
                    var boxViewLoro = new BoxView { Color = Color.Default };
                    chartLayout.Children.Add(boxViewLoro, tag0, tag2);
                    var loro = new Label
                    {
                        Text = "loro", Margin = new Thickness(5, 2, 0, 2), FontSize = 16, HorizontalOptions = LayoutOptions.StartAndExpand,
                        LineBreakMode = LineBreakMode.TailTruncation, FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Center
                    };
                    
                    chartLayout.Children.Add(loro, tag0, tag2);
                    
                    boxView6.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() => { OnLabelClicked(pr6N, labels, speakerSettings); }),
                    });
                    
                    pr6N.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() => { OnLabelClicked(pr6N, labels, speakerSettings); }),
                    });
                    
                    boxViewLoro.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() => { OnLabelClicked(pr6N, labels, speakerSettings); }),
                    });

                    loro.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() => { OnLabelClicked(pr6N, labels, speakerSettings); }),
                    });
                    
                    chartLayout.Children.Add(pr6N, tag1, tag2);
                    
                    if (Preferences.Get("comrentetecivEs1_IsRegVerbShowEndingCrossCheck", false))
                        chartLayout.Children.Add(new Label
                        {
                            Text = "-" + regular.P6, Margin = new Thickness(0, 2, 0, 2), FontSize = 16,
                            HorizontalOptions = LayoutOptions.StartAndExpand, LineBreakMode = LineBreakMode.WordWrap,
                            TextColor = Color.LightGray, VerticalTextAlignment = TextAlignment.Center
                        }, tag3, tag2);

                    // `tag2` ends at 7, one past the loro row.
                    tag2 += 1;

                    var grammar = new List<string>();
                    grammar.Add(bgrammar); grammar.Add(bgrammar1); grammar.Add(bgrammar2); grammar.Add(bgrammar3);

                    // Person-tense pages pass the grammar texts in the same order as participle
                    // and gerund pages.
                    BuildGridGrammar(sloWeb, grammar, r.Name, viewModel.counter.Inf);

                    // The compound tile puts its header in row 0 and starts the forms at row 1 of
                    // column 1.
                    tileRow = 1;
                    tileCol = 1;

                    // Removes the display dash, so "parl-ato" becomes "parlato". A joined value
                    // such as "a | b" keeps its separator. `_participio` must not be null here,
                    // since Split is called on it.
                    var participle = string.Join("", _participio.Split(new char[] { '-' }));

                    // With any auxiliary other than "avere", "avere / essere" included, the
                    // singular gets "/a" and the plural swaps the last letter for "i/e". "parlato"
                    // gives "parlato/a" and "parlati/e"; an empty participle leaves the plural
                    // empty.
                    var singularParticiple = participle;
                    var pluralParticiple = singularParticiple;

                    if ("avere" != auxiliary)
                    {
                        singularParticiple += "/a";
                        if (!string.IsNullOrEmpty(pluralParticiple)) pluralParticiple = pluralParticiple.Substring(0, pluralParticiple.Length - 1) + "i/e";
                    }

                    // Only the seven simple tenses listed get a compound tile; IMPERATIVO and
                    // unknown names do not.
                    switch (r.Name)
                    {
                        // The present indicative pairs with the passato prossimo.
                        case "IND. PRESENTE":
                            chartLayoutTile.ColumnDefinitions.Add(_c0);
                            chartLayoutTile.ColumnDefinitions.Add(_c1);
                            chartLayoutTile.RowDefinitions.Add(_r0);

                            lblspiegel.Text = "IND. PASSATO PROSSIMO";
                            chartLayoutTile.Children.Add(lblspiegel, tileCol, 0);

                            chartLayoutTile.RowDefinitions.Add(_r1);
                            // Any value other than "avere" takes the essere form. "avere / essere"
                            // therefore shows "sono parlato/a" and then appends "  |  ho parlato"
                            // with the plain participle.
                            lblspiegel1.Text = (auxiliary == "avere" ? "ho " : "sono ") + singularParticiple;

                            if ("avere / essere" == auxiliary) lblspiegel1.Text += "  |  ho " + participle;
                            
                            boxView = new BoxView { Color = Color.FromRgb(240, 240, 240) };
                            
                            // Gray stripes span three columns on the io, lui and voi rows.
                            chartLayoutTile.Children.Add(boxView, tileCol, tileRow);
                            Grid.SetColumnSpan(boxView, 3);

                            // The reflexive pronoun goes before the whole text, for example "mi
                            // sono lavato/a". With the dual auxiliary it precedes only the first
                            // alternative.
                            lblspiegel1.Text = reflIo + lblspiegel1.Text; // io

                            chartLayoutTile.Children.Add(lblspiegel1, tileCol, tileRow++);
                            
                            chartLayoutTile.RowDefinitions.Add(_r2);
                            lblspiegel2.Text = (auxiliary == "avere" ? "hai " : "sei ") + singularParticiple;
                            
                            if ("avere / essere" == auxiliary) lblspiegel2.Text += "  |  hai " + participle;

                            lblspiegel2.Text = reflTu + lblspiegel2.Text;
                            chartLayoutTile.Children.Add(lblspiegel2, tileCol, tileRow++);
                            
                            chartLayoutTile.RowDefinitions.Add(_r3);
                            lblspiegel3.Text = (auxiliary == "avere" ? "ha " : "è ") + singularParticiple;

                            if ("avere / essere" == auxiliary) lblspiegel3.Text += "  |  ha " + participle;
                            
                            boxView = new BoxView { Color = Color.FromRgb(240, 240, 240) };
                            
                            chartLayoutTile.Children.Add(boxView, tileCol, tileRow);
                            Grid.SetColumnSpan(boxView, 3);

                            lblspiegel3.Text = reflLui + lblspiegel3.Text;
                            chartLayoutTile.Children.Add(lblspiegel3, tileCol, tileRow++);
                            
                            chartLayoutTile.RowDefinitions.Add(_r4);
                            // Plural persons use the plural participle built above.
                            lblspiegel4.Text = (auxiliary == "avere" ? "abbiamo " : "siamo ") + pluralParticiple;

                            if ("avere / essere" == auxiliary) lblspiegel4.Text += "  |  abbiamo " + participle;
                            
                            lblspiegel4.Text = reflNoi + lblspiegel4.Text;

                            chartLayoutTile.Children.Add(lblspiegel4, tileCol, tileRow++);
                            
                            chartLayoutTile.RowDefinitions.Add(_r5);
                            lblspiegel5.Text = (auxiliary == "avere" ? "avete " : "siete ") + pluralParticiple;

                            if ("avere / essere" == auxiliary) lblspiegel5.Text += "  |  avete " + participle;
                            
                            boxView = new BoxView { Color = Color.FromRgb(240, 240, 240) };
                            
                            chartLayoutTile.Children.Add(boxView, tileCol, tileRow);
                            Grid.SetColumnSpan(boxView, 3);

                            lblspiegel5.Text = reflVoi + lblspiegel5.Text;
                            chartLayoutTile.Children.Add(lblspiegel5, tileCol, tileRow++);
                            
                            chartLayoutTile.RowDefinitions.Add(_r6);
                            lblspiegel6.Text = (auxiliary == "avere" ? "hanno " : "sono ") + pluralParticiple;

                            if ("avere / essere" == auxiliary) lblspiegel6.Text += "  |  hanno " + participle;
                            
                            lblspiegel6.Text = reflLoro + lblspiegel6.Text;
                            chartLayoutTile.Children.Add(lblspiegel6, tileCol, tileRow++);

                            // Adds the filled tile below the chart.
                            slo.Children.Add(chartLayoutTile);

                            break;

                        // The imperfect indicative pairs with the trapassato prossimo. Rows,
                        // stripes and pronouns follow the present-tense layout.
                        case "IND. IMPERFETTO":
                            chartLayoutTile.ColumnDefinitions.Add(_c0);
                            chartLayoutTile.ColumnDefinitions.Add(_c1);
                            chartLayoutTile.RowDefinitions.Add(_r0);

                            lblspiegel.Text = "IND. TRAPASSATO PROSSIMO";
                            chartLayoutTile.Children.Add(lblspiegel, tileCol, 0);
                            chartLayoutTile.RowDefinitions.Add(_r1);
                            lblspiegel1.Text = (auxiliary == "avere" ? "avevo " : "ero ") + singularParticiple;

                            if ("avere / essere" == auxiliary) lblspiegel1.Text += "  |  avevo " + participle;
                            
                            boxView = new BoxView { Color = Color.FromRgb(240, 240, 240) };
                            
                            chartLayoutTile.Children.Add(boxView, tileCol, tileRow);
                            Grid.SetColumnSpan(boxView, 3);

                            lblspiegel1.Text = reflIo + lblspiegel1.Text;
                            chartLayoutTile.Children.Add(lblspiegel1, tileCol, tileRow++);
                            
                            chartLayoutTile.RowDefinitions.Add(_r2);
                            lblspiegel2.Text = (auxiliary == "avere" ? "avevi " : "eri ") + singularParticiple;

                            if ("avere / essere" == auxiliary) lblspiegel2.Text += "  |  avevi " + participle;
                            
                            lblspiegel2.Text = reflTu + lblspiegel2.Text;
                            
                            chartLayoutTile.Children.Add(lblspiegel2, tileCol, tileRow++);
                            
                            chartLayoutTile.RowDefinitions.Add(_r3);
                            lblspiegel3.Text = (auxiliary == "avere" ? "aveva " : "era ") + singularParticiple;

                            if ("avere / essere" == auxiliary) lblspiegel3.Text += "  |  aveva " + participle;
                            
                            boxView = new BoxView { Color = Color.FromRgb(240, 240, 240) };
                            
                            chartLayoutTile.Children.Add(boxView, tileCol, tileRow);
                            Grid.SetColumnSpan(boxView, 3);

                            lblspiegel3.Text = reflLui + lblspiegel3.Text;
                            chartLayoutTile.Children.Add(lblspiegel3, tileCol, tileRow++);
                            
                            chartLayoutTile.RowDefinitions.Add(_r4);
                            lblspiegel4.Text = (auxiliary == "avere" ? "avevamo " : "eravamo ") + pluralParticiple;

                            if ("avere / essere" == auxiliary) lblspiegel4.Text += "  |  avevamo " + participle;

                            lblspiegel4.Text = reflNoi + lblspiegel4.Text;
                            
                            chartLayoutTile.Children.Add(lblspiegel4, tileCol, tileRow++);
                            
                            chartLayoutTile.RowDefinitions.Add(_r5);
                            lblspiegel5.Text = (auxiliary == "avere" ? "avevate " : "eravate ") + pluralParticiple;

                            if ("avere / essere" == auxiliary) lblspiegel5.Text += "  |  avevate " + participle;
                            
                            boxView = new BoxView { Color = Color.FromRgb(240, 240, 240) };
                            
                            chartLayoutTile.Children.Add(boxView, tileCol, tileRow);
                            Grid.SetColumnSpan(boxView, 3);

                            lblspiegel5.Text = reflVoi + lblspiegel5.Text;
                            
                            chartLayoutTile.Children.Add(lblspiegel5, tileCol, tileRow++);
                            
                            chartLayoutTile.RowDefinitions.Add(_r6);
                            lblspiegel6.Text = (auxiliary == "avere" ? "avevano " : "erano ") + pluralParticiple;

                            if ("avere / essere" == auxiliary) lblspiegel6.Text += "  |  avevano " + participle;
                            
                            lblspiegel6.Text = reflLoro + lblspiegel6.Text;
                            
                            chartLayoutTile.Children.Add(lblspiegel6, tileCol, tileRow++);

                            slo.Children.Add(chartLayoutTile);
                            
                            break;

                        // The passato remoto pairs with the trapassato remoto.
                        case "IND. PASSATO REMOTO":
                            chartLayoutTile.ColumnDefinitions.Add(_c0);
                            chartLayoutTile.ColumnDefinitions.Add(_c1);
                            chartLayoutTile.RowDefinitions.Add(_r0);

                            lblspiegel.Text = "IND. TRAPASSATO REMOTO";
                            chartLayoutTile.Children.Add(lblspiegel, tileCol, 0);
                            chartLayoutTile.RowDefinitions.Add(_r1);
                            lblspiegel1.Text = (auxiliary == "avere" ? "ebbi " : "fui ") + singularParticiple;

                            if ("avere / essere" == auxiliary) lblspiegel1.Text += "  |  ebbi " + participle;

                            boxView = new BoxView { Color = Color.FromRgb(240, 240, 240) };
                            
                            chartLayoutTile.Children.Add(boxView, tileCol, tileRow);
                            Grid.SetColumnSpan(boxView, 3);

                            lblspiegel1.Text = reflIo + lblspiegel1.Text;
                            
                            chartLayoutTile.Children.Add(lblspiegel1, tileCol, tileRow++);
                            
                            chartLayoutTile.RowDefinitions.Add(_r2);
                            lblspiegel2.Text = (auxiliary == "avere" ? "avesti " : "fosti ") + singularParticiple;

                            if ("avere / essere" == auxiliary) lblspiegel2.Text += "  |  avesti " + participle;
                            
                            lblspiegel2.Text = reflTu + lblspiegel2.Text;
                            
                            chartLayoutTile.Children.Add(lblspiegel2, tileCol, tileRow++);
                            
                            chartLayoutTile.RowDefinitions.Add(_r3);
                            lblspiegel3.Text = (auxiliary == "avere" ? "ebbe " : "fu ") + singularParticiple;

                            if ("avere / essere" == auxiliary) lblspiegel3.Text += "  |  ebbe " + participle;
                            
                            boxView = new BoxView { Color = Color.FromRgb(240, 240, 240) };
                            
                            chartLayoutTile.Children.Add(boxView, tileCol, tileRow);
                            Grid.SetColumnSpan(boxView, 3);

                            lblspiegel3.Text = reflLui + lblspiegel3.Text;
                            
                            chartLayoutTile.Children.Add(lblspiegel3, tileCol, tileRow++);
                            
                            chartLayoutTile.RowDefinitions.Add(_r4);
                            // The noi row lists two avere forms, "avemmo/ebbimo", in both the
                            // plain and the dual-auxiliary text.
                            lblspiegel4.Text = (auxiliary == "avere" ? "avemmo/ebbimo " : "fummo ") + pluralParticiple; 

                            if ("avere / essere" == auxiliary) lblspiegel4.Text += "  |  avemmo/ebbimo " + participle;
                            
                            lblspiegel4.Text = reflNoi + lblspiegel4.Text;
                            
                            chartLayoutTile.Children.Add(lblspiegel4, tileCol, tileRow++);
                            
                            chartLayoutTile.RowDefinitions.Add(_r5);
                            lblspiegel5.Text = (auxiliary == "avere" ? "aveste " : "foste ") + pluralParticiple;
                            
                            if ("avere / essere" == auxiliary) lblspiegel5.Text += "  |  aveste " + participle;
                            
                            boxView = new BoxView { Color = Color.FromRgb(240, 240, 240) };
                            
                            chartLayoutTile.Children.Add(boxView, tileCol, tileRow);
                            Grid.SetColumnSpan(boxView, 3);

                            lblspiegel5.Text = reflVoi + lblspiegel5.Text;
                            
                            chartLayoutTile.Children.Add(lblspiegel5, tileCol, tileRow++);
                            
                            chartLayoutTile.RowDefinitions.Add(_r6);
                            lblspiegel6.Text = (auxiliary == "avere" ? "ebbero " : "furono ") + pluralParticiple;

                            if ("avere / essere" == auxiliary) lblspiegel6.Text += "  |  ebbero " + participle;
                            
                            lblspiegel6.Text = reflLoro + lblspiegel6.Text;
                            
                            chartLayoutTile.Children.Add(lblspiegel6, tileCol, tileRow++);

                            slo.Children.Add(chartLayoutTile);
                            
                            break;

                        // The future pairs with the futuro anteriore.
                        case "IND. FUTURO":
                            chartLayoutTile.ColumnDefinitions.Add(_c0);
                            chartLayoutTile.ColumnDefinitions.Add(_c1);
                            chartLayoutTile.RowDefinitions.Add(_r0);

                            lblspiegel.Text = "IND. FUTURO ANTERIORE";
                            chartLayoutTile.Children.Add(lblspiegel, tileCol, 0);
                            chartLayoutTile.RowDefinitions.Add(_r1);
                            lblspiegel1.Text = (auxiliary == "avere" ? "avrò " : "sarò ") + singularParticiple;

                            if ("avere / essere" == auxiliary) lblspiegel1.Text += "  |  avrò " + participle;
                            
                            boxView = new BoxView { Color = Color.FromRgb(240, 240, 240) };
                            
                            chartLayoutTile.Children.Add(boxView, tileCol, tileRow);
                            Grid.SetColumnSpan(boxView, 3);

                            lblspiegel1.Text = reflIo + lblspiegel1.Text;
                            
                            chartLayoutTile.Children.Add(lblspiegel1, tileCol, tileRow++);
                            
                            chartLayoutTile.RowDefinitions.Add(_r2);
                            lblspiegel2.Text = (auxiliary == "avere" ? "avrai " : "sarai ") + singularParticiple;
                            
                            if ("avere / essere" == auxiliary) lblspiegel2.Text += "  |  avrai " + participle;
                            
                            lblspiegel2.Text = reflTu + lblspiegel2.Text;
                            
                            chartLayoutTile.Children.Add(lblspiegel2, tileCol, tileRow++);
                            
                            chartLayoutTile.RowDefinitions.Add(_r3);
                            lblspiegel3.Text = (auxiliary == "avere" ? "avrà " : "sarà ") + singularParticiple;

                            if ("avere / essere" == auxiliary) lblspiegel3.Text += "  |  avrà " + participle;
                            
                            boxView = new BoxView { Color = Color.FromRgb(240, 240, 240) };
                            
                            chartLayoutTile.Children.Add(boxView, tileCol, tileRow);
                            Grid.SetColumnSpan(boxView, 3);

                            lblspiegel3.Text = reflLui + lblspiegel3.Text;
                            
                            chartLayoutTile.Children.Add(lblspiegel3, tileCol, tileRow++);
                            
                            chartLayoutTile.RowDefinitions.Add(_r4);
                            lblspiegel4.Text = (auxiliary == "avere" ? "avremo " : "saremo ") + pluralParticiple;

                            if ("avere / essere" == auxiliary) lblspiegel4.Text += "  |  avremo " + participle;

                            lblspiegel4.Text = reflNoi + lblspiegel4.Text;
                            
                            chartLayoutTile.Children.Add(lblspiegel4, tileCol, tileRow++);
                            
                            chartLayoutTile.RowDefinitions.Add(_r5);
                            lblspiegel5.Text = (auxiliary == "avere" ? "avrete " : "sarete ") + pluralParticiple;

                            if ("avere / essere" == auxiliary) lblspiegel5.Text += "  |  avrete " + participle;
                            
                            boxView = new BoxView { Color = Color.FromRgb(240, 240, 240) };
                            
                            chartLayoutTile.Children.Add(boxView, tileCol, tileRow);
                            Grid.SetColumnSpan(boxView, 3);

                            lblspiegel5.Text = reflVoi + lblspiegel5.Text;
                            
                            chartLayoutTile.Children.Add(lblspiegel5, tileCol, tileRow++);
                            
                            chartLayoutTile.RowDefinitions.Add(_r6);
                            lblspiegel6.Text = (auxiliary == "avere" ? "avranno " : "saranno ") + pluralParticiple;

                            if ("avere / essere" == auxiliary) lblspiegel6.Text += "  |  avranno " + participle;
                            
                            lblspiegel6.Text = reflLoro + lblspiegel6.Text;
                            
                            chartLayoutTile.Children.Add(lblspiegel6, tileCol, tileRow++);

                            slo.Children.Add(chartLayoutTile);
                            
                            break;

                        // The conditional pairs with the condizionale passato.
                        case "IND. CONDIZIONALE":
                            chartLayoutTile.ColumnDefinitions.Add(_c0);
                            chartLayoutTile.ColumnDefinitions.Add(_c1);
                            chartLayoutTile.RowDefinitions.Add(_r0);

                            lblspiegel.Text = "IND. CONDIZIONALE PASSATO";
                            
                            chartLayoutTile.Children.Add(lblspiegel, tileCol, 0);
                            chartLayoutTile.RowDefinitions.Add(_r1);
                            lblspiegel1.Text = (auxiliary == "avere" ? "avrei " : "sarei ") + singularParticiple;
                            
                            if ("avere / essere" == auxiliary) lblspiegel1.Text += "  |  avrei " + participle;
                            
                            boxView = new BoxView { Color = Color.FromRgb(240, 240, 240) };
                            
                            chartLayoutTile.Children.Add(boxView, tileCol, tileRow);
                            Grid.SetColumnSpan(boxView, 3);

                            lblspiegel1.Text = reflIo + lblspiegel1.Text;
                            
                            chartLayoutTile.Children.Add(lblspiegel1, tileCol, tileRow++);
                            
                            chartLayoutTile.RowDefinitions.Add(_r2);
                            lblspiegel2.Text = (auxiliary == "avere" ? "avresti " : "saresti ") + singularParticiple;

                            if ("avere / essere" == auxiliary) lblspiegel2.Text += "  |  avresti " + participle;
                            
                            lblspiegel2.Text = reflTu + lblspiegel2.Text;
                            
                            chartLayoutTile.Children.Add(lblspiegel2, tileCol, tileRow++);
                            
                            chartLayoutTile.RowDefinitions.Add(_r3);
                            lblspiegel3.Text = (auxiliary == "avere" ? "avrebbe " : "sarebbe ") + singularParticiple;

                            if ("avere / essere" == auxiliary) lblspiegel3.Text += "  |  avrebbe " + participle;
                            
                            boxView = new BoxView { Color = Color.FromRgb(240, 240, 240) };
                            
                            chartLayoutTile.Children.Add(boxView, tileCol, tileRow);
                            Grid.SetColumnSpan(boxView, 3);

                            lblspiegel3.Text = reflLui + lblspiegel3.Text;
                            
                            chartLayoutTile.Children.Add(lblspiegel3, tileCol, tileRow++);
                            
                            chartLayoutTile.RowDefinitions.Add(_r4);
                            lblspiegel4.Text = (auxiliary == "avere" ? "avremmo " : "saremmo ") + pluralParticiple;

                            if ("avere / essere" == auxiliary) lblspiegel4.Text += "  |  avremmo " + participle;

                            lblspiegel4.Text = reflNoi + lblspiegel4.Text;
                            
                            chartLayoutTile.Children.Add(lblspiegel4, tileCol, tileRow++);
                            
                            chartLayoutTile.RowDefinitions.Add(_r5);
                            lblspiegel5.Text = (auxiliary == "avere" ? "avreste " : "sareste ") + pluralParticiple;

                            if ("avere / essere" == auxiliary) lblspiegel5.Text += "  |  avreste " + participle;
                            
                            boxView = new BoxView { Color = Color.FromRgb(240, 240, 240) };
                            
                            chartLayoutTile.Children.Add(boxView, tileCol, tileRow);
                            Grid.SetColumnSpan(boxView, 3);

                            lblspiegel5.Text = reflVoi + lblspiegel5.Text;
                            
                            chartLayoutTile.Children.Add(lblspiegel5, tileCol, tileRow++);
                            
                            chartLayoutTile.RowDefinitions.Add(_r6);
                            lblspiegel6.Text = (auxiliary == "avere" ? "avrebbero " : "sarebbero ") + pluralParticiple;

                            if ("avere / essere" == auxiliary) lblspiegel6.Text += "  |  avrebbero " + participle;

                            lblspiegel6.Text = reflLoro + lblspiegel6.Text;

                            chartLayoutTile.Children.Add(lblspiegel6, tileCol, tileRow++);
                            
                            slo.Children.Add(chartLayoutTile);
                            
                            break;

                        // The present subjunctive pairs with the congiuntivo passato; io, tu and
                        // lui/lei share "abbia" or "sia".
                        case "CONG. PRESENTE":
                            chartLayoutTile.ColumnDefinitions.Add(_c0);
                            chartLayoutTile.ColumnDefinitions.Add(_c1);
                            chartLayoutTile.RowDefinitions.Add(_r0);

                            lblspiegel.Text = "CONG. PASSATO";
                            chartLayoutTile.Children.Add(lblspiegel, tileCol, 0);
                            chartLayoutTile.RowDefinitions.Add(_r1);
                            lblspiegel1.Text = (auxiliary == "avere" ? "abbia " : "sia ") + singularParticiple;

                            if ("avere / essere" == auxiliary) lblspiegel1.Text += "  |  abbia " + participle;
                            
                            boxView = new BoxView { Color = Color.FromRgb(240, 240, 240) };
                            
                            chartLayoutTile.Children.Add(boxView, tileCol, tileRow);
                            Grid.SetColumnSpan(boxView, 3);

                            lblspiegel1.Text = reflIo + lblspiegel1.Text;
                            
                            chartLayoutTile.Children.Add(lblspiegel1, tileCol, tileRow++);
                            
                            chartLayoutTile.RowDefinitions.Add(_r2);
                            lblspiegel2.Text = (auxiliary == "avere" ? "abbia " : "sia ") + singularParticiple;

                            if ("avere / essere" == auxiliary) lblspiegel2.Text += "  |  abbia " + participle;
                            
                            lblspiegel2.Text = reflTu + lblspiegel2.Text;
                            
                            chartLayoutTile.Children.Add(lblspiegel2, tileCol, tileRow++);
                            
                            chartLayoutTile.RowDefinitions.Add(_r3);
                            lblspiegel3.Text = (auxiliary == "avere" ? "abbia " : "sia ") + singularParticiple;

                            if ("avere / essere" == auxiliary) lblspiegel3.Text += "  |  abbia " + participle;
                            
                            boxView = new BoxView { Color = Color.FromRgb(240, 240, 240) };
                            
                            chartLayoutTile.Children.Add(boxView, tileCol, tileRow);
                            Grid.SetColumnSpan(boxView, 3);

                            lblspiegel3.Text = reflLui + lblspiegel3.Text;
                            
                            chartLayoutTile.Children.Add(lblspiegel3, tileCol, tileRow++);
                            
                            chartLayoutTile.RowDefinitions.Add(_r4);
                            lblspiegel4.Text = (auxiliary == "avere" ? "abbiamo " : "siamo ") + pluralParticiple;

                            if ("avere / essere" == auxiliary) lblspiegel4.Text += "  |  abbiamo " + participle;

                            lblspiegel4.Text = reflNoi + lblspiegel4.Text;
                            
                            chartLayoutTile.Children.Add(lblspiegel4, tileCol, tileRow++);
                            
                            chartLayoutTile.RowDefinitions.Add(_r5);
                            lblspiegel5.Text = (auxiliary == "avere" ? "abbiate " : "siate ") + pluralParticiple;

                            if ("avere / essere" == auxiliary) lblspiegel5.Text += "  |  abbiate " + participle;
                            
                            boxView = new BoxView { Color = Color.FromRgb(240, 240, 240) };
                            
                            chartLayoutTile.Children.Add(boxView, tileCol, tileRow);
                            Grid.SetColumnSpan(boxView, 3);

                            lblspiegel5.Text = reflVoi + lblspiegel5.Text;
                            
                            chartLayoutTile.Children.Add(lblspiegel5, tileCol, tileRow++);
                            
                            chartLayoutTile.RowDefinitions.Add(_r6);
                            lblspiegel6.Text = (auxiliary == "avere" ? "abbiano " : "siano ") + pluralParticiple;

                            if ("avere / essere" == auxiliary) lblspiegel6.Text += "  |  abbiano " + participle;

                            lblspiegel6.Text = reflLoro + lblspiegel6.Text;

                            chartLayoutTile.Children.Add(lblspiegel6, tileCol, tileRow++);

                            slo.Children.Add(chartLayoutTile);
                            
                            break;
                        
                        // The imperfect subjunctive pairs with the trapassato; io and tu share
                        // "avessi" or "fossi".
                        case "CONG. IMPERFETTO":
                            chartLayoutTile.ColumnDefinitions.Add(_c0);
                            chartLayoutTile.ColumnDefinitions.Add(_c1);
                            chartLayoutTile.RowDefinitions.Add(_r0);
                            
                            lblspiegel.Text = "CONG. TRAPASSATO";
                            chartLayoutTile.Children.Add(lblspiegel, tileCol, 0);
                            chartLayoutTile.RowDefinitions.Add(_r1);
                            lblspiegel1.Text = (auxiliary == "avere" ? "avessi " : "fossi ") + singularParticiple;
                            
                            if ("avere / essere" == auxiliary) lblspiegel1.Text += "  |  avessi " + participle;
                            
                            boxView = new BoxView { Color = Color.FromRgb(240, 240, 240) };
                            
                            chartLayoutTile.Children.Add(boxView, tileCol, tileRow);
                            Grid.SetColumnSpan(boxView, 3);
                            
                            lblspiegel1.Text = reflIo + lblspiegel1.Text;
                            
                            chartLayoutTile.Children.Add(lblspiegel1, tileCol, tileRow++);
                            
                            chartLayoutTile.RowDefinitions.Add(_r2);
                            lblspiegel2.Text = (auxiliary == "avere" ? "avessi " : "fossi ") + singularParticiple;

                            if ("avere / essere" == auxiliary) lblspiegel2.Text += "  |  avessi " + participle;
                            
                            lblspiegel2.Text = reflTu + lblspiegel2.Text;
                            
                            chartLayoutTile.Children.Add(lblspiegel2, tileCol, tileRow++);
                            
                            chartLayoutTile.RowDefinitions.Add(_r3);
                            lblspiegel3.Text = (auxiliary == "avere" ? "avesse " : "fosse ") + singularParticiple;

                            if ("avere / essere" == auxiliary) lblspiegel3.Text += "  |  avesse " + participle;
                            
                            boxView = new BoxView { Color = Color.FromRgb(240, 240, 240) };
                            
                            chartLayoutTile.Children.Add(boxView, tileCol, tileRow);
                            Grid.SetColumnSpan(boxView, 3);

                            lblspiegel3.Text = reflLui + lblspiegel3.Text;
                            
                            chartLayoutTile.Children.Add(lblspiegel3, tileCol, tileRow++);
                            
                            chartLayoutTile.RowDefinitions.Add(_r4);
                            lblspiegel4.Text = (auxiliary == "avere" ? "avessimo " : "fossimo ") + pluralParticiple;

                            if ("avere / essere" == auxiliary) lblspiegel4.Text += "  |  avessimo " + participle;

                            lblspiegel4.Text = reflNoi + lblspiegel4.Text;
                            
                            chartLayoutTile.Children.Add(lblspiegel4, tileCol, tileRow++);
                            
                            chartLayoutTile.RowDefinitions.Add(_r5);
                            lblspiegel5.Text = (auxiliary == "avere" ? "aveste " : "foste ") + pluralParticiple;

                            if ("avere / essere" == auxiliary) lblspiegel5.Text += "  |  aveste " + participle;
                            
                            boxView = new BoxView 
                            { 
                                Color = Color.FromRgb(240, 240, 240) 
                            };

                            chartLayoutTile.Children.Add(boxView, tileCol, tileRow);
                            
                            Grid.SetColumnSpan(boxView, 3);
                            
                            lblspiegel5.Text = reflVoi + lblspiegel5.Text;
                            
                            chartLayoutTile.Children.Add(lblspiegel5, tileCol, tileRow++);
                            
                            chartLayoutTile.RowDefinitions.Add(_r6);
                            lblspiegel6.Text = (auxiliary == "avere" ? "avessero " : "fossero ") + pluralParticiple;

                            if ("avere / essere" == auxiliary) lblspiegel6.Text += "  |  avessero " + participle;

                            lblspiegel6.Text = reflLoro + lblspiegel6.Text;

                            chartLayoutTile.Children.Add(lblspiegel6, tileCol, tileRow++);

                            slo.Children.Add(chartLayoutTile);
                            
                            break;
                    }
                }

                // `lslo` and `_tenseOrder` receive the full layouts before the free-version
                // replacement below, so they keep the content even when the tab shows only the
                // notice. `_tenseOrder` is keyed by tense name, and each name occurs once in
                // `tabTenses` when `tenses` has no repeats.
                lslo.Add(slo);
                
                _tenseOrder.Add(r.Name, sloWeb);

                // In the free version, subjunctive and imperative pages from the fourth page on
                // have their content replaced by a single notice. A subjunctive opened directly
                // comes first, so it keeps its layout, though with masked forms and cut grammar.
                if (!App.IsPro && tenseCount > 3)
                    if (r.Name == "CONG. PRESENTE" || r.Name == "CONG. IMPERFETTO" ||
                        r.Name == "IMPERATIVO")
                    { // <-- show PRO message
                        // New stack layouts replace this page's content; the originals stay
                        // referenced in `lslo` and `_tenseOrder`.
                        slo = new StackLayout();
                        slo.Children.Add(new Label
                        {
                            Text = r.Name + " ... (PRO Version only)", 
                            Margin = new Thickness(15, 15, 15, 15),
                            FontSize = 12, 
                            HorizontalOptions = LayoutOptions.StartAndExpand, LineBreakMode = LineBreakMode.WordWrap, FontAttributes = FontAttributes.Bold,
                        });
                        // An empty grammar block, so the page shows only the notice.
                        sloWeb = new StackLayout();
                    }

                // Page content: a ScrollView around `flo`, followed by an empty label.
                StackLayout clo = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand, Padding = new Thickness(0, 0, 0, 0), Margin = new Thickness(0, 0, 0, 0),
                }, flo = new StackLayout
                {
                  VerticalOptions = LayoutOptions.FillAndExpand, Padding = new Thickness(0, 0, 5, 0), Margin = new Thickness(0, 0, 0, 0), };
                // The chart area comes first and the grammar block below it.
                flo.Children.Add(slo);
                flo.Children.Add(sloWeb);
                clo.Children.Add(new ScrollView { Content = flo });
                clo.Children.Add(new Label { Text = "", FontSize = 16 });

                // A ContentPage is built for every merged row, though some are never added to
                // Children.
                ContentPage p = new ContentPage
                {
                    Content = clo, 
                };

                // The tab title defaults to the tense name.
                p.Title = r.Name;
                
                // A GENERAL page takes that title instead, and the flag is cleared for the next
                // page.
                if (isGeneral)
                {
                    p.Title = "GENERAL";
                    isGeneral = false;
                }

                // Person-tense pages always get a tab, but a participle or gerund gets one only as
                // GENERAL. Of an adjacent pair, the first gets no tab and the second becomes the
                // GENERAL tab. A verb with both forms, opened on IND. PRESENTE, shows IND.
                // PRESENTE, GENERAL, then the remaining tenses.
                if (p.Title.Equals("GENERAL") || !r.Name.Equals("GERUNDIO") && !r.Name.Equals("PARTICIPIO"))
                    this.Children.Add(p);

                // The next page reads this to detect the participle/gerund pair.
                previousTense = r.Name;
            }
        }
    }
}
