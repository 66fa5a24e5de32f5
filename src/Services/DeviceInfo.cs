/*
 * Posts device model, platform, app identity, a stored app id and the install date to a server
 * script when internet access is available, and reads the response body without using it. Without
 * access, it shows a long alert only when App.IsAssert is set. Exceptions from the request are not
 * caught here and surface through the returned task. Because this class is named DeviceInfo, the
 * Essentials type has to be written with its full name.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace veldeTec.Services
{
    public class DeviceInfo : IDeviceInfo
    {
        public async Task Discover(string appUid, int mode)
        {
            var current = Connectivity.NetworkAccess;
            var message = "Connection to internet is available";

            if (current == NetworkAccess.Internet)
            {
                // When no install date has been stored, the current time is reported.
                System.DateTime InstallDate = Preferences.Get("comrentetecivEs1InitDbDate",DateTime.Now);
                string installDateText = String.Format("{0:yyyy-MM-dd HH:mm:ss}", InstallDate);

                var client = new HttpClient();
                // appUid is used as a preference key and the value stored under it is sent, or an
                // empty string when nothing is stored; InstallVersion sends "1" for pro and "0"
                // otherwise.
                var requestContent = new Dictionary<string, string> {
                    { "Name", Xamarin.Essentials.DeviceInfo.Name },
                    { "DeviceType", Xamarin.Essentials.DeviceInfo.DeviceType.ToString() },
                    { "Platform", Xamarin.Essentials.DeviceInfo.Platform.ToString() },
                    { "Version", Xamarin.Essentials.DeviceInfo.VersionString },
                    { "Idiom", Xamarin.Essentials.DeviceInfo.Idiom.ToString() },
                    { "Model", Xamarin.Essentials.DeviceInfo.Model },
                    { "Manufacturer", Xamarin.Essentials.DeviceInfo.Manufacturer },
                    { "Mode", mode.ToString() },

                    { "AppInfoName", AppInfo.Name },
                    { "AppInfoPackageName", AppInfo.PackageName },
                    { "AppInfoVersion", AppInfo.VersionString },
                    { "AppInfoBuildString", AppInfo.BuildString },

                    { "AppUid", Preferences.Get(appUid,String.Empty) },
                    { "InstallDate", installDateText},
                    { "InstallVersion", App.IsPro ? "1" : "0" }
                };

                var serverUri = Preferences.Get("comrentetecivEs1_uriServer", "https://www.verbsref.example/");
                var appFolder = "com.rentetec.ItalianVerbsRef/";
                var scriptName = "DiscoverDeviceInfo.php";

                var uri = serverUri+appFolder+scriptName;

                var content = new FormUrlEncodedContent(requestContent);
                var response = await client.PostAsync(uri, content);

                // The body is read and then discarded; nothing is returned to the caller.
                await response.Content.ReadAsStringAsync();
            }
            else
            {
                if (App.IsAssert)
                {
                    message = "DeviceInfo: No connection to internet is available";
                    DependencyService.Get<IMessage>().LongAlert(message);
                }
            }
        }
    }
}
