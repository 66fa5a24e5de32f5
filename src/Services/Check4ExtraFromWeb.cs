/*
 * Posts a form of app, install and device details to a server script when the device has internet
 * access, and in mode "0" reads back a JSON list of name/text rows that configure the app. The
 * first row carries space-separated numbers and host names, which are written both into static App
 * fields and into Preferences so they outlast a restart. Each later row is merged into
 * App.webDictUri, and the second row is also stored as the default entry. Any exception, such as a
 * failed request or an unparsable number, is swallowed, so the caller gets no outcome; being async
 * void, the method cannot be awaited.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Newtonsoft.Json;

using veldeTec.Models;
using System.Net;
using Xamarin.Essentials;

namespace veldeTec.Services
{
    public class Check4ExtraFromWeb
    {
        public Check4ExtraFromWeb()
        {
        }

        /// <summary>
        /// mode picks the request kind sent to the server and decides whether the reply is parsed;
        /// gplaystr is extended with the unlock flag and the current search page before it is sent.
        /// </summary>
        public async void CheckExtraFromWeb(string appUid, string mode, string Version, string gplaystr)
        {
            var current = Connectivity.NetworkAccess;

            try
            {
                if (current == NetworkAccess.Internet)
                {
                    // A stored preference can replace the default server base URI, which must end
                    // with a slash because the folder and script name are joined by plain
                    // concatenation.
                    var serverUri = Preferences.Get("comrentetecivEs1_uriServer", "https://www.verbsref.example/");
                    var appFolder = "com.rentetec.SpanishVerbsRef/";
                    var scriptName = "_readTableEx.php";

                    var uri = serverUri+appFolder+scriptName;

                    // When no install date or last update date has been stored, the current time
                    // is used, so a fresh install reports "now" for both.
                    System.DateTime InstallDate = Preferences.Get("comrentetecivEs1InitDbDate",DateTime.Now);
                    string InstallDatestr = String.Format("{0:yyyy-MM-dd HH:mm:ss}", InstallDate);

                    System.DateTime UpdateLastDate = Preferences.Get("comrentetecivEs1UpdateLastDate",DateTime.Now);
                    string UpdateLastDatestr = String.Format("{0:yyyy-MM-dd HH:mm:ss}", UpdateLastDate);

                    // Example: with the flag set and pageCallerSearch "x", a gplaystr of "abc"
                    // becomes "abc de x"; with the flag unset it becomes "abc  x", with two
                    // spaces.
                    string mExt = Preferences.Get("comrentetecivEs1_IsUnlockDictDe",false) ? "de" : "";
                    var actpage = App.pageCallerSearch;
                    gplaystr = gplaystr+" "+mExt+" "+actpage;

                    // "c4ex" is the default kind, and mode "6" or mode "0" replaces it; the value
                    // is sent under the IsUpdate field.
                    var requestKind = "c4ex";
                    if (mode=="6")
                        requestKind = "c4wo";
                    if (mode=="0")
                        requestKind = "c4os";

                    var client = new HttpClient();
                    var requestContent = new Dictionary<string, string> {
                        { "InstallVersion", Version},
                        { "IsUpdate", requestKind},
                        { "mode", mode },
                        { "InstallDate", InstallDatestr},
                        { "appUid", appUid },
                        { "rcount", App.pageCaller },
                        { "AppInfoName", AppInfo.Name },
                        { "AppInfoPackageName", AppInfo.PackageName },
                        { "AppInfoVersion", AppInfo.VersionString },
                        { "AppInfoBuildString", AppInfo.BuildString },

                        { "Name", Xamarin.Essentials.DeviceInfo.Name },
                        { "DeviceType", Xamarin.Essentials.DeviceInfo.DeviceType.ToString() },
                        { "Platform", Xamarin.Essentials.DeviceInfo.Platform.ToString() },
                        { "Version", Xamarin.Essentials.DeviceInfo.VersionString },
                        { "Idiom", Xamarin.Essentials.DeviceInfo.Idiom.ToString() },
                        { "Model", Xamarin.Essentials.DeviceInfo.Model },
                        { "Manufacturer", Xamarin.Essentials.DeviceInfo.Manufacturer },
                        { "LastUpdate", UpdateLastDatestr},
                        { "gplaystr", gplaystr }
                    };

                    var content = new FormUrlEncodedContent(requestContent);
                    var response = await client.PostAsync(uri, content);

                    var result = await response.Content.ReadAsStringAsync();

                    // A NotAcceptable status is logged here and then also ends the method at the
                    // next check, because it is not OK.
                    if (response.StatusCode == System.Net.HttpStatusCode.NotAcceptable)
                        Console.WriteLine("NotAcceptable: Server returned status code: {0}", response.StatusCode);

                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        Console.WriteLine("Check4ExtraFromWeb(): Error fetching data. Server returned status code: {0}", response.StatusCode);
                        return;
                    }

                    // Returning on a blank body keeps the deserializer from being handed text that
                    // yields no list.
                    if (string.IsNullOrWhiteSpace(result))
                    {
                        Console.WriteLine("Check4ExtraFromWeb(): Response contained empty body... // "+result+" //");
                        return;
                    }

                    // Only mode "0" parses the reply; every other mode just sends the form.
                    if (mode=="0")
                    {
                        var rows = JsonConvert.DeserializeObject<List<ExCounter>>(result);

                        var rowIndex = 0;
                        foreach (var item in rows)
                        {
                            if (rowIndex==0)
                            {
                                var sep = new char[]{' '};
                                var sList = item.Name.Split(sep);
                                if (sList.Length>=3)
                                {
                                    var _updateSpanP = int.Parse(sList[0]);
                                    var _updateSpanB = int.Parse(sList[1]);
                                    var _uriA = sList[2];

                                    App.updateSpanP = _updateSpanP;
                                    Preferences.Set("comrentetecivEs1_updateSpanP",_updateSpanP);

                                    App.updateSpanB = _updateSpanB;
                                    Preferences.Set("comrentetecivEs1_updateSpanB",_updateSpanB);

                                    App.uriA = "https://"+_uriA;
                                    Preferences.Set("comrentetecivEs1_uriA",_uriA);

                                    if (sList.Length>=5)
                                    {
                                        var _favP = int.Parse(sList[3]);
                                        var _favB = int.Parse(sList[4]);
                                        App.favP = _favP;
                                        Preferences.Set("comrentetecivEs1_favP",_favP);

                                        App.favB = _favB;
                                        Preferences.Set("comrentetecivEs1_favB",_favB);

                                        // The history/favourite limit that applies is picked by
                                        // App.IsPro: the P value for pro, the B value otherwise.
                                        Preferences.Set("comrentetecivEs1HistFav",App.IsPro ? _favP : _favB);
                                    }
                                }

                                // Text has no part-count check, so fewer than three parts throws,
                                // and the outer catch then also stops every remaining row from
                                // being read.
                                sList = item.Text.Split(sep);
                                var _updateTrckCountMaxP = int.Parse(sList[0]);
                                var _updateTrckCountMaxB = int.Parse(sList[1]);
                                var _uriB = sList[2];

                                App.updateTrckCountMaxP = _updateTrckCountMaxP;
                                Preferences.Set("comrentetecivEs1_updateTrckCountMaxP",_updateTrckCountMaxP);

                                App.updateTrckCountMaxB = _updateTrckCountMaxB;
                                Preferences.Set("comrentetecivEs1_updateTrckCountMaxB",_updateTrckCountMaxB);

                                App.uriB = "https://"+_uriB;
                                Preferences.Set("comrentetecivEs1_uriB",_uriB);

                                rowIndex++;
                            }
                            else
                            {
                                // Rows from index 1 on fill the web dictionary map, and row 1 is
                                // also saved as "Name|Text", the default entry.
                                if (rowIndex==1)
                                {
                                    Preferences.Set("comrentetecivEs1webDictUriDefault", item.Name+"|"+item.Text);
                                }

                                // Removing before adding means a repeated name overwrites its
                                // earlier value instead of throwing on a duplicate key, so the
                                // last row with a given name wins.
                                if (App.webDictUri.ContainsKey(item.Name))
                                    App.webDictUri.Remove(item.Name);

                                App.webDictUri.Add(item.Name,item.Text);

                                rowIndex++;
                            }
                        }
                    }

                    Console.WriteLine("Response Body: \r\n {0}", content);
                }
            }
            catch
            {
            }
        }
    }
}
