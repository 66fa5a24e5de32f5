// The start: does the phone platform project's part (platform, hooks, LoadApplication(new App())), starts the
// vendor server stand-in and points the app at it, and prints the screen, then reads commands, one a line,
// until the input ends:
//   menu NAME | type TEXT | tap TEXT | tab NAME | back | quit
// Options: --data DIR (the app's data folder), --no-secure-storage (a device without secure storage),
// --offline (no Internet connection).
using System;
using veldeTec;
using veldeTec.Platform;

class Program
{
    static void Main(string[] args)
    {
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data" && i + 1 < args.Length) Xamarin.Essentials.FileSystem.AppDataDirectory = args[++i];
            if (args[i] == "--no-secure-storage") Xamarin.Essentials.SecureStorage.IsUnsupported = true;
            if (args[i] == "--offline") Xamarin.Essentials.Connectivity.NetworkAccess = Xamarin.Essentials.NetworkAccess.None;
        }
        var vendor = new VendorServer();
        Xamarin.Essentials.Preferences.Set("comrentetecivEs1_uriServer", vendor.Address);
        var loop = Headless.Init();
        new App();
        Driver.Settle();
        Console.Write(Screen.Render());

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit") break;
            if (line.Trim().Length == 0) continue;
            Console.WriteLine("> " + line);
            if (!Driver.Execute(line)) Console.WriteLine("(nothing to " + line + ")");
            Console.Write(Screen.Render());
        }
    }
}
