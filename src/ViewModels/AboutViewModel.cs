namespace veldeTec.ViewModels
{
    /// <summary>
    /// The About page shows what the Incompatible page shows: edition, version, install date and
    /// the link to App.uriA.
    /// </summary>
    public class AboutViewModel : IncompatibleViewModel
    {
        public AboutViewModel()
        {
            Title = "ABOUT";
        }
    }
}
