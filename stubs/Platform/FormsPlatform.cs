// Stand-in for the Forms platform of the phone project (what Forms.Init would set up): platform
// services, device info, system styles, timers and main-thread dispatch through MainLoop; OpenUri is
// recorded, not opened. Also the IMessage toast stand-in and the IAdInterstitial stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using veldeTec.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace veldeTec.Platform
{
    public static class Headless
    {
        static bool initialised;
        public static Toasts Toasts { get; } = new Toasts();
        public static List<Uri> OpenedUris { get; } = new List<Uri>();

        /// <summary>
        /// Makes the calling thread the main thread and registers the platform and its hooks, as the
        /// phone project does before LoadApplication.
        /// </summary>
        public static MainLoop Init()
        {
            var loop = MainLoop.Install();
            if (initialised)
                return loop;
            initialised = true;
            Device.PlatformServices = new PlatformServices();
            Device.Info = new HeadlessDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.RegisterSingleton<IMessage>(Toasts);
            DependencyService.RegisterSingleton<IAdInterstitial>(new NoAds());
            return loop;
        }
    }

    /// <summary>Toast stand-in: prints each toast and keeps it.</summary>
    public class Toasts : IMessage
    {
        public List<string> Shown { get; } = new List<string>();
        public void LongAlert(string message) { Shown.Add(message); }
        public void ShortAlert(string message) { Shown.Add(message); }
    }

    /// <summary>Interstitial ad stand-in: shows no ad.</summary>
    public class NoAds : IAdInterstitial
    {
        public void ShowAd() { }
    }

    class HeadlessDeviceInfo : Xamarin.Forms.Internals.DeviceInfo
    {
        /// <summary>
        /// Fixed portrait sizes, unlike Android, which reads them from the display and updates them
        /// on rotation.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var dictionary = new ResourceDictionary();
            foreach (var key in new[] { Device.Styles.TitleStyleKey, Device.Styles.SubtitleStyleKey, Device.Styles.BodyStyleKey,
                Device.Styles.ListItemTextStyleKey, Device.Styles.ListItemDetailTextStyleKey, Device.Styles.CaptionStyleKey })
                dictionary[key] = new Style(typeof(Label));
            return dictionary;
        }
    }

    class LoopTicker : Ticker
    {
        Timer timer;
        protected override void EnableTimer() => timer = new Timer(_ => MainLoop.Current.Post(__ => SendSignals(), null), null, 0, 16);
        protected override void DisableTimer() { timer?.Dispose(); timer = null; }
    }

    class PlatformServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();

        public bool IsInvokeRequired => !MainLoop.Current.IsMainThread;
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// Always Light, unlike the Android platform, which follows the system's dark mode setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => MainLoop.Current.Post(_ => action(), null);
        public Ticker CreateTicker() => new LoopTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Large: return 22;
                case NamedSize.Medium: return 17;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => http.GetStreamAsync(uri, cancellationToken);
        /// <summary>
        /// Throws, where the Android platform returns an isolated storage file for the app.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        public void OpenUriAction(Uri uri) => Headless.OpenedUris.Add(uri);

        static readonly HashSet<Timer> timers = new HashSet<Timer>();

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => MainLoop.Current.Post(__ =>
            {
                if (timers.Contains(timer) && !callback()) { timers.Remove(timer); timer.Dispose(); }
            }, null), null, interval, interval);
            timers.Add(timer);
        }

        public void QuitApplication() { }
        /// <summary>
        /// Every view measures 100 by 20, whatever its content or constraints, unlike the platform,
        /// which measures the native control.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));
    }
}
