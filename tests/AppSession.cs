using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using veldeTec;
using veldeTec.Platform;
using Xamarin.Essentials;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace veldeTec.Tests
{
    /// <summary>
    /// Starts the app as the host does, on a clean data folder (or the folder of an earlier
    /// session, to restart), and drives it with the host's commands.
    /// </summary>
    public class AppSession
    {
        public string DataFolder { get; }
        public MainLoop Loop { get; }

        /// <summary>The vendor server stand-in of sessions that do not start their own.</summary>
        static readonly VendorServer SharedVendor = new VendorServer();

        public AppSession(string dataFolder = null, bool noSecureStorage = false, VendorServer vendor = null)
        {
            DataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "veldeTec-test-" + Guid.NewGuid().ToString("N"));
            FileSystem.AppDataDirectory = DataFolder;
            SecureStorage.IsUnsupported = noSecureStorage;
            Connectivity.NetworkAccess = NetworkAccess.Internet;
            Preferences.Set("comrentetecivEs1_uriServer", (vendor ?? SharedVendor).Address);
            // A new process starts with the app's statics as its types set them, from this data folder. The
            // runtime runs a static initializer once, so its body is called again here.
            foreach (var type in typeof(App).Assembly.GetTypes())
            {
                var statics = type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => !f.IsInitOnly && !f.IsLiteral && !f.Name.Contains('<')).ToList();
                if (statics.Count == 0) continue;
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                foreach (var field in statics)
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                if (type.TypeInitializer != null)
                    unsafe { ((delegate*<void>)type.TypeInitializer.MethodHandle.GetFunctionPointer())(); }
            }
            Loop = Headless.Init();
            new App();
            Driver.Settle();
            Screen.Render();
        }

        /// <summary>Carries out a host command and gives the screen after it.</summary>
        public string Do(string command)
        {
            Assert.True(Driver.Execute(command), "nothing to " + command);
            return Screen.Render();
        }

        public string Show() => Screen.Render();

        /// <summary>Runs the main loop until the app's task has its result.</summary>
        public T Wait<T>(System.Threading.Tasks.Task<T> task)
        {
            while (!task.IsCompleted) Loop.WaitIdle();
            return task.Result;
        }

        /// <summary>Becomes Pro the legal way: the store holds the Pro purchase, then Add-ons restores it.</summary>
        public string BecomePro()
        {
            Plugin.InAppBilling.InAppBillingImplementation.MarkOwned("it_irregular_verbs_unlock_adv_features");
            Do("menu Add-ons");
            return Do("tap RESTORE");
        }
    }
}
