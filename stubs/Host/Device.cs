// Stand-in for the phone/platform (host) part: the Android head's side of PellaTor — settings
// from the environment, the device (GPS fix, network, phone, toasts, files) and app start.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using MediaManager;
using MediaManager.Player;
using PellaTor.Class;
using PellaTor.IService;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Host
{
    public static partial class Program
    {
        /// <summary>Reads PELLATOR_* settings; runs before anything touches the app or its database.</summary>
        static void ConfigureDevice()
        {
            var home = Environment.GetEnvironmentVariable("PELLATOR_HOME");
            if (!string.IsNullOrEmpty(home))
            {
                Directory.CreateDirectory(home);
                Environment.SetEnvironmentVariable("HOME", Path.GetFullPath(home));
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetFullPath(home), ".config"));
                Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", null);
            }
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.Create));
            SetGps(Environment.GetEnvironmentVariable("PELLATOR_GPS") ?? "-13.5167,-71.9781");
            SetNet(Environment.GetEnvironmentVariable("PELLATOR_NET") ?? "on");
            var api = Environment.GetEnvironmentVariable("PELLATOR_API");
            if (!string.IsNullOrEmpty(api))
            {
                if (!api.EndsWith("/")) api += "/";
                c_Config.ApiUrl = api + "v1/client/";
                c_Config.ApiGoogleDirections = api + "directions/";
                c_Config.Api360Url = api + "viewer/";
                c_Config.PurchaseUrl = api + "payment/";
            }
            Launcher.Requested += url => Console.WriteLine("launcher: " + url);
            Browser.Requested += url => Console.WriteLine("browser: " + url);
            CrossMediaManager.Current.StateChanged += (s, e) =>
            {
                var m = CrossMediaManager.Current;
                Console.WriteLine(m.State == MediaPlayerState.Stopped ? "player: stopped" : $"player: {m.State.ToString().ToLowerInvariant()} {m.CurrentUrl}");
            };
        }

        static void RegisterDevice()
        {
            DependencyService.Register<IFunctionService, FunctionService>();
            DependencyService.Register<ICallService, CallService>();
        }

        static Assembly AppAssembly => typeof(PellaTor.App).Assembly;
        static Application CreateApp() => new PellaTor.App();

        static bool DeviceCommand(string cmd, string rest)
        {
            if (cmd == "gps" && SetGps(rest))
                Console.WriteLine("gps: " + (Geolocation.LastKnownLocation is Location l
                    ? string.Format(CultureInfo.InvariantCulture, "{0}, {1}", l.Latitude, l.Longitude) : "off"));
            else if (cmd == "net" && SetNet(rest)) Console.WriteLine("net: " + rest.Trim().ToLowerInvariant());
            else return false;
            return true;
        }

        /// <summary>"lat,lon" or "lat lon" gives the device a fix; "off" takes it away.</summary>
        static bool SetGps(string value)
        {
            if (value.Trim().Equals("off", StringComparison.OrdinalIgnoreCase))
            {
                Geolocation.LastKnownLocation = null;
                return true;
            }
            var p = value.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (p.Length == 2 && double.TryParse(p[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)
                && double.TryParse(p[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var lon))
            {
                // Here the fix is simply assigned and the app reads it back at once, while
                // Xamarin.Essentials has no settable location and asks the OS through
                // GetLastKnownLocationAsync or GetLocationAsync.
                Geolocation.LastKnownLocation = new Location(lat, lon);
                return true;
            }
            return false;
        }

        static bool SetNet(string value)
        {
            var on = value.Trim().ToLowerInvariant();
            if (on != "on" && on != "off") return false;
            // Assigning NetworkAccess decides what the app reads from now on, whereas in
            // Xamarin.Essentials the property is read-only and reports the device's actual
            // connection.
            Connectivity.NetworkAccess = on == "on" ? NetworkAccess.Internet : NetworkAccess.None;
            return true;
        }
    }

    /// <summary>The Android head's IFunctionService: permissions (always granted), GPS, toasts, files.</summary>
    public sealed class FunctionService : IFunctionService
    {
        public string GetPhoneNumber() => Environment.GetEnvironmentVariable("PELLATOR_PHONE") ?? "";
        public void SetLocationAccess() { }
        public void SetPhoneStateAccess() { }
        public void SetFileAccess() { }
        public void SetMessageAccess() { }
        public void SetCallPhoneAccess() { }
        public void SetAllAccess() { }
        public Task<bool> CheckAccess(e_Permission permissioncode) => Task.FromResult(true);
        public void ToastAlertShort(string text) => Console.WriteLine("toast: " + text);
        public void ToastAlertLong(string text) => Console.WriteLine("toast: " + text);
        public Task<bool> IsGPSActive() => Task.FromResult(Geolocation.LastKnownLocation != null);
        public Task SetGPSIntent()
        {
            Console.WriteLine("settings: location settings opened");
            return Task.CompletedTask;
        }

        /// <summary>Appends the current fix to locations.txt beside the app's database.</summary>
        public Task SaveLocationFile()
        {
            var fix = Geolocation.LastKnownLocation;
            if (fix == null) return Task.CompletedTask;
            var line = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss}, {1}, {2}", DateTime.Now, fix.Latitude, fix.Longitude);
            File.AppendAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "locations.txt"), line + Environment.NewLine);
            Console.WriteLine("file: locations.txt " + line);
            return Task.CompletedTask;
        }
    }

    public sealed class CallService : ICallService
    {
        public void MakePhoneCall(string phoneNumber) => Console.WriteLine("call: " + phoneNumber);
    }
}
