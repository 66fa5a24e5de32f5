// Stand-in for Xamarin.Essentials: the served package is a reference assembly that throws off the phone.
// Only the members the app calls. Preferences and SecureStorage keep their values in files in one data
// folder (FileSystem.AppDataDirectory, set by the host and by tests); Clipboard keeps the text; Share and
// Email record the request; AppInfo and DeviceInfo give fixed plain values; Connectivity says Internet.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        /// <summary>
        /// Defaults to a folder under the system temp path, not the app's private data folder as in
        /// Xamarin.Essentials.
        /// </summary>
        static string dir = Path.Combine(Path.GetTempPath(), "veldeTec-data");

        /// <summary>The app's data folder; the host and tests may point it elsewhere.</summary>
        public static string AppDataDirectory
        {
            get { Directory.CreateDirectory(dir); return dir; }
            // Xamarin.Essentials has no setter here. This one also drops the cached Preferences
            // and SecureStorage values, so the next read loads the files in the new folder.
            set { dir = value; Preferences.Reload(); SecureStorage.Reload(); }
        }
    }

    /// <summary>A key/value file in the data folder: one "key=value" line each, values escaped.</summary>
    internal class KeyValueFile
    {
        readonly string name;
        Dictionary<string, string> values;

        public KeyValueFile(string name) { this.name = name; }

        string FilePath => Path.Combine(FileSystem.AppDataDirectory, name);

        public void Reload() { lock (this) values = null; }

        Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                        foreach (var line in File.ReadAllLines(FilePath))
                        {
                            var i = line.IndexOf('=');
                            if (i > 0) values[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
                        }
                }
                return values;
            }
        }

        public bool TryGet(string key, out string value) { lock (this) return Values.TryGetValue(key, out value); }

        public void Set(string key, string value)
        {
            lock (this)
            {
                if (value == null) Values.Remove(key); else Values[key] = value;
                File.WriteAllLines(FilePath, Values.Select(kv => Uri.EscapeDataString(kv.Key) + "=" + Uri.EscapeDataString(kv.Value)));
            }
        }
    }

    public static class Preferences
    {
        static readonly KeyValueFile store = new KeyValueFile("preferences.txt");
        internal static void Reload() => store.Reload();

        static T Get<T>(string key, T defaultValue, Func<string, T> parse) => store.TryGet(key, out var s) ? parse(s) : defaultValue;

        public static string Get(string key, string defaultValue) => Get(key, defaultValue, s => s);
        public static bool Get(string key, bool defaultValue) => Get(key, defaultValue, bool.Parse);
        public static int Get(string key, int defaultValue) => Get(key, defaultValue, s => int.Parse(s, CultureInfo.InvariantCulture));
        public static DateTime Get(string key, DateTime defaultValue) => Get(key, defaultValue, s => DateTime.FromBinary(long.Parse(s, CultureInfo.InvariantCulture)));

        public static void Set(string key, string value) => store.Set(key, value);
        public static void Set(string key, bool value) => store.Set(key, value.ToString());
        public static void Set(string key, int value) => store.Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void Set(string key, DateTime value) => store.Set(key, value.ToBinary().ToString(CultureInfo.InvariantCulture));
    }

    public static class SecureStorage
    {
        /// <summary>
        /// Values are kept as escaped plain text in the data folder, unlike Xamarin.Essentials,
        /// which encrypts them with the platform key store.
        /// </summary>
        static readonly KeyValueFile store = new KeyValueFile("securestorage.txt");
        internal static void Reload() => store.Reload();

        /// <summary>Stand-in switch for a device without secure storage: every call then throws.</summary>
        public static bool IsUnsupported { get; set; }

        static void Check()
        {
            if (IsUnsupported) throw new FeatureNotSupportedException("Secure storage is not supported on this device.");
        }

        public static Task<string> GetAsync(string key)
        {
            Check();
            return Task.FromResult(store.TryGet(key, out var v) ? v : null);
        }

        public static Task SetAsync(string key, string value)
        {
            Check();
            store.Set(key, value);
            return Task.CompletedTask;
        }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException() { }
        public FeatureNotSupportedException(string message) : base(message) { }
    }

    public static class AppInfo
    {
        public static string PackageName => "com.rentetec.ItalianVerbsRef";
        public static string Name => "veldeTec";
        public static string VersionString => "1.0";
        public static string BuildString => "1";
    }

    public enum DeviceType { Unknown, Physical, Virtual }

    public readonly struct DevicePlatform
    {
        readonly string name;
        DevicePlatform(string name) { this.name = name; }
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public override string ToString() => name ?? "";
    }

    public readonly struct DeviceIdiom
    {
        readonly string name;
        DeviceIdiom(string name) { this.name = name; }
        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");
        public override string ToString() => name ?? "";
    }

    public static class DeviceInfo
    {
        public static string Name => "headless";
        public static DeviceType DeviceType => DeviceType.Virtual;
        public static DevicePlatform Platform => DevicePlatform.Android;
        public static string VersionString => "10.0";
        public static DeviceIdiom Idiom => DeviceIdiom.Phone;
        public static string Model => "host";
        public static string Manufacturer => "veldeTec";
    }

    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    /// <summary>
    /// NetworkAccess can be set here. In Xamarin.Essentials it is read-only, follows the device's
    /// connection and comes with a ConnectivityChanged event, which this stub lacks.
    /// </summary>
    public static class Connectivity
    {
        /// <summary>Internet, unless a test or the host sets otherwise.</summary>
        public static NetworkAccess NetworkAccess { get; set; } = NetworkAccess.Internet;
    }

    public static class Clipboard
    {
        /// <summary>
        /// Held only in this process's memory, unlike Xamarin.Essentials, which reads and writes
        /// the system clipboard shared with other apps.
        /// </summary>
        static string text;
        public static Task SetTextAsync(string value) { text = value; return Task.CompletedTask; }
        public static Task<string> GetTextAsync() => Task.FromResult(text);
    }

    public class ShareTextRequest
    {
        public string Text { get; set; }
        public string Title { get; set; }
    }

    public static class Share
    {
        /// <summary>Each share request, in order.</summary>
        public static List<ShareTextRequest> Requests { get; } = new List<ShareTextRequest>();

        public static Task RequestAsync(string text) => RequestAsync(new ShareTextRequest { Text = text });
        public static Task RequestAsync(ShareTextRequest request) { Requests.Add(request); return Task.CompletedTask; }
    }

    public class EmailMessage
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public List<string> To { get; set; }
    }

    public static class Email
    {
        /// <summary>Each composed message, in order.</summary>
        public static List<EmailMessage> Messages { get; } = new List<EmailMessage>();

        public static Task ComposeAsync(EmailMessage message) { Messages.Add(message); return Task.CompletedTask; }
    }

    /// <summary>Named by a using static only.</summary>
    public static class Permissions
    {
    }
}
