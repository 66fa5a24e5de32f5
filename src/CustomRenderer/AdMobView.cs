/*
 * Declares a Xamarin.Forms view with a single bindable string property, AdUnitId, stored through
 * the view's property system.
 */
using Xamarin.Forms;

namespace veldeTec.CustomRenderer
{
    public class AdMobView : View
    {
        /// <summary>
        /// Registered under the name AdUnitId with string.Empty as its default, so an unset view
        /// reads an empty string.
        /// </summary>
        public static readonly BindableProperty AdUnitIdProperty = BindableProperty.Create(
            nameof(AdUnitId), typeof(string), typeof(AdMobView), string.Empty);

        public string AdUnitId
        {
            get
            {
                return (string)GetValue(AdUnitIdProperty);
            }
            set
            {
                SetValue(AdUnitIdProperty, value);
            }
        }
    }
}
