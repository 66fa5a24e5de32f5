/*
 * Supplies the grammar page with its display text. The constructor sets the title, then copies
 * grouped strings from a util object into bindable properties. The copy runs once, during
 * construction. In the non-PRO edition, part of that text is then replaced with a PRO notice or
 * emptied before any view reads it.
 */
using Xamarin.Forms;
using veldeTec.Models;
using veldeTec.Services;

namespace veldeTec.ViewModels
{
    public class GrammarViewModel : BaseViewModel
    {
        /// <summary>
        /// These are plain auto-properties that raise no change notification themselves, so their
        /// values must be final by the end of the constructor for a binding to show them.
        /// </summary>
        public string T0bgrammar { get; set; }
        public string T0bgrammar1 { get; set; }
        public string T0bgrammar2 { get; set; }
        public string T0bgrammar3 { get; set; }
        public string T0bgrammar4 { get; set; }
        public string T0bgrammar5 { get; set; }
        public string T0bgrammar6 { get; set; }
        public string T0bgrammar7 { get; set; }
        public string T1bgrammar { get; set; }
        public string T1bgrammar1 { get; set; }
        public string T1bgrammar2 { get; set; }
        public string T1bgrammar3 { get; set; }
        public string T2bgrammar { get; set; }
        public string T2bgrammar1 { get; set; }
        public string T2bgrammar2 { get; set; }
        public string T2bgrammar3 { get; set; }
        public string T3bgrammar { get; set; }
        public string T3bgrammar1 { get; set; }
        public string T3bgrammar2 { get; set; }
        public string T3bgrammar3 { get; set; }
        public string T4bgrammar { get; set; }
        public string T4bgrammar1 { get; set; }
        public string T4bgrammar2 { get; set; }
        public string T4bgrammar3 { get; set; }
        public string T5bgrammar { get; set; }
        public string T5bgrammar1 { get; set; }
        public string T5bgrammar2 { get; set; }
        public string T5bgrammar3 { get; set; }
        public string T6bgrammar { get; set; }
        public string T6bgrammar1 { get; set; }
        public string T6bgrammar2 { get; set; }
        public string T6bgrammar3 { get; set; }
        public string T7bgrammar { get; set; }
        public string T7bgrammar1 { get; set; }
        public string T7bgrammar2 { get; set; }
        public string T7bgrammar3 { get; set; }
        public string T8bgrammar { get; set; }
        public string T8bgrammar1 { get; set; }
        public string T8bgrammar2 { get; set; }
        public string T8bgrammar3 { get; set; }
        public string T9bgrammar { get; set; }
        public string T9bgrammar1 { get; set; }
        public string T9bgrammar2 { get; set; }
        public string T9bgrammar3 { get; set; }
        public string T9bgrammar4 { get; set; }
        public string T9bgrammar5 { get; set; }
        public string T9bgrammar6 { get; set; }
        public string T9bgrammar7 { get; set; }
        public string T9bgrammar8 { get; set; }

        public GrammarViewModel()
        {
            Title = "GRAMMAR";
            // Title is set first, and PopulateGrammar then fills the text properties, so the view
            // model is complete as soon as construction returns.
            PopulateGrammar();
        }


        protected void PopulateGrammar()
        {
            // A new util instance is made on each call, and its PopulateGrammar runs first so that
            // the fields copied below hold the loaded text.
            veldeTec.Misc.util Util = new veldeTec.Misc.util();
            Util.PopulateGrammar();

            T1bgrammar1 = Util.T1bgrammar1;
            T1bgrammar = Util.T1bgrammar;
            T1bgrammar2 = Util.T1bgrammar2;
            T1bgrammar3 = Util.T1bgrammar3;

            T3bgrammar1 = Util.T3bgrammar1;
            T3bgrammar = Util.T3bgrammar;
            T3bgrammar2 = Util.T3bgrammar2;
            T3bgrammar3 = Util.T3bgrammar3;

            T2bgrammar1 = Util.T2bgrammar1;
            T2bgrammar = Util.T2bgrammar;
            T2bgrammar2 = Util.T2bgrammar2;
            T2bgrammar3 = Util.T2bgrammar3;

            T4bgrammar1 = Util.T4bgrammar1;
            T4bgrammar = Util.T4bgrammar;
            T4bgrammar2 = Util.T4bgrammar2;
            T4bgrammar3 = Util.T4bgrammar3;

            T5bgrammar1 = Util.T5bgrammar1;
            T5bgrammar = Util.T5bgrammar;
            T5bgrammar2 = Util.T5bgrammar2;
            T5bgrammar3 = Util.T5bgrammar3;

            T6bgrammar1 = Util.T6bgrammar1;
            T6bgrammar = Util.T6bgrammar;
            T6bgrammar2 = Util.T6bgrammar2;
            T6bgrammar3 = Util.T6bgrammar3;

            T7bgrammar1 = Util.T7bgrammar1;
            T7bgrammar = Util.T7bgrammar;
            T7bgrammar2 = Util.T7bgrammar2;
            T7bgrammar3 = Util.T7bgrammar3;

            T9bgrammar = Util.T9bgrammar;
            T9bgrammar1 = Util.T9bgrammar1;
            T9bgrammar2 = Util.T9bgrammar2;
            T9bgrammar3 = Util.T9bgrammar3;
            T9bgrammar4 = Util.T9bgrammar4;
            T9bgrammar5 = Util.T9bgrammar5;
            T9bgrammar6 = Util.T9bgrammar6;
            T9bgrammar7 = Util.T9bgrammar7;

            T0bgrammar = Util.T0bgrammar;
            T0bgrammar1 = Util.T0bgrammar1;
            T0bgrammar2 = Util.T0bgrammar2;
            T0bgrammar3 = Util.T0bgrammar3;
            T0bgrammar4 = Util.T0bgrammar4;
            T0bgrammar5 = Util.T0bgrammar5;
            T0bgrammar6 = Util.T0bgrammar6;
            T0bgrammar7 = Util.T0bgrammar7;

            // App.IsPro decides the edition: PRO keeps all the copied text, while the basic
            // edition rewrites part of it below.
            if (!App.IsPro)
            {
                // This must run before the next line: T0bgrammar absorbs T0bgrammar1 joined by one
                // space ("A" and "B" give "A B"), so that text survives before T0bgrammar1 is
                // replaced by the notice.
                T0bgrammar = T0bgrammar + " " + T0bgrammar1;
                T0bgrammar1 = "Note that... (PRO version only)";
                // Chained assignment is right-associative, so all nine properties receive the same
                // notice string.
                T1bgrammar1 = T3bgrammar1 = T2bgrammar1 = T4bgrammar1 = T5bgrammar1 = T6bgrammar1 = T7bgrammar1 = T8bgrammar1 = T9bgrammar1 = "... (PRO version only)";
                // These are emptied rather than marked. T1 to T7bgrammar, the 2 and 3 entries of
                // groups 2 to 7, and T0bgrammar6 and 7 keep their copied text.
                T1bgrammar2 =
                    T1bgrammar3 =
                    T0bgrammar2 =
                    T0bgrammar3 =
                    T0bgrammar4 =
                    T0bgrammar5 =
                    T9bgrammar =
                    T9bgrammar2 =
                    T9bgrammar3 =
                    T9bgrammar4 =
                    T9bgrammar5 =
                    T9bgrammar6 =
                    T9bgrammar7 =
                    T9bgrammar8 = "";
            }
        }
    }
}
