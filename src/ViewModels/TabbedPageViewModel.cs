/*
 * Two small tabbed-page view models: one keeps an item name as both the title and GInf, together
 * with a mode string, and the other wraps a Counter and titles the page with its Inf.
 */
using Xamarin.Forms;
using veldeTec.Models;

namespace veldeTec.ViewModels
{
    public class TabbedPageViewModel : BaseViewModel
    {
        public string GInf { get; set; }
        public string Mode { get; set; }

        public TabbedPageViewModel(string itemName, string mode)
        {
			Title = itemName;

			GInf = itemName;
			Mode = mode;
		}
    }
    public class TabbedPageViewModelBreakdown : BaseViewModel
    {
        public Counter counter { get; set; }

        public TabbedPageViewModelBreakdown(Counter item)
        {
            Title = item.Inf;

            counter = item;
        }
    }
}
