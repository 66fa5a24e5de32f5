using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using SQLite;
using veldeTec.Models;
using Xamarin.Essentials;

namespace veldeTec.Repositories
{
    /// <summary>
    /// The app's one SQLite file in its data folder. The first time it is made, the verbs the app
    /// ships (the embedded Data/verbs.json, a List of Counter) are loaded into Counter and the
    /// install date comrentetecivEs1InitDbDate is written.
    /// </summary>
    public static class Database
    {
        public static SQLiteAsyncConnection Open()
        {
            var path = Path.Combine(FileSystem.AppDataDirectory, "veldeTec.db3");
            using (var db = new SQLiteConnection(path))
            {
                db.CreateTable<Counter>();
                db.CreateTable<Item>();
                if (db.Table<Counter>().Count() == 0)
                {
                    using (var stream = typeof(Database).Assembly.GetManifestResourceStream("veldeTec.Data.verbs.json"))
                    using (var reader = new StreamReader(stream))
                        db.InsertAll(JsonConvert.DeserializeObject<List<Counter>>(reader.ReadToEnd()));
                    Preferences.Set("comrentetecivEs1InitDbDate", DateTime.Now);
                }
            }
            return new SQLiteAsyncConnection(path);
        }
    }
}
