/*
 * Reacts to a tab switch by recording the new tab's index, optionally showing a debug toast, and
 * mapping tabs 1 to 8 to a tense code. On the first visit to a tense tab it fetches extra samples
 * and sets up gestures for that code. A per-index flag array, shared with the rest of the page,
 * keeps this from repeating.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using veldeTec.Services;

namespace veldeTec.Views
{
    public partial class GrammarPage : Xamarin.Forms.TabbedPage
    {
        private void OnCurrentPageChanged(object sender, EventArgs e)
        {
            currentPageIndex = Children.IndexOf(this.CurrentPage);

            // Debug info
            string info = String.Format("({0} / {1} / {2})", currentPageIndex, _orientation, Children[currentPageIndex].Title);

            if (App.IsAssert)
            {
                DependencyService.Get<IMessage>().ShortAlert(info);
            }

            string tense = "";
            // Tabs 1–7 map to "T1"–"T7" and tab 8 maps to "I1"; any other index has no tense code.
            switch (currentPageIndex)
            {
                case 1: tense = "T1"; break;
                case 2: tense = "T2"; break;
                case 3: tense = "T3"; break;
                case 4: tense = "T4"; break;
                case 5: tense = "T5"; break;
                case 6: tense = "T6"; break;
                case 7: tense = "T7"; break;
                case 8: tense = "I1"; break;
                default:
                    tense = "";
                    // Marking non-tense tabs as done here makes the check below skip them, so they
                    // never download or get gestures.
                    _isWebDownload[currentPageIndex] = true;
                    break;
            }

            // The flag is set only after both calls return, so if either throws, the next visit to
            // this tab tries again.
            if (!_isWebDownload[currentPageIndex])
            {
                // Download extra sample from Cloud
                this.CheckExtraFromWebForTense(tense);
                // Set Gesture
                this.SetupGestureRecognizers(tense);
                // Set Flag as Downloaded
                _isWebDownload[currentPageIndex] = true;
            }

        }

    }


}
