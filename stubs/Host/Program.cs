// Stand-in for the phone/platform (host) part: starts the app headless and lets a user or a
// test drive it with typed commands (one per line on stdin); prints the screen after each.
//
//   PELLATOR_HOME=$(mktemp -d) PELLATOR_API=http://127.0.0.1:5080/ dotnet stubs/Host/bin/Debug/net10.0/Host.dll
//
// Environment: PELLATOR_API, PELLATOR_HOME, PELLATOR_GPS ("lat,lon" | off), PELLATOR_NET (on | off),
// PELLATOR_PHONE, PELLATOR_LANG (en-US), PELLATOR_SETTLE_MS (400), PELLATOR_SETTLE_MAX_MS (3000),
// PELLATOR_TRACE=1 (also print the exceptions the app catches).
// Commands: tap N|TEXT|#NAME, type N|#NAME TEXT (calendar: type N YYYY-MM-DD YYYY-MM-DD), ok, cancel,
// back, pin N, mapclick, gps LAT LON | gps off, net on|off, wait S, screen, quit.
// Output: the first screen, then "--- ready ---"; after each command, device lines (call:, toast:,
// browser:, launcher:, player:, file:, gps:, net:, host:, error:) and a screen ending "--- end of screen ---".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using Rg.Plugins.Popup.Services;
using Syncfusion.SfCalendar.XForms;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Internals;

namespace Host
{
    public static partial class Program
    {
        public const string ReadyMarker = "--- ready ---";
        static MainLoop loop;
        static Navigator nav;
        static readonly Screen screen = new Screen();
        static TimeSpan quiet = TimeSpan.FromMilliseconds(Env("PELLATOR_SETTLE_MS", 400));
        static TimeSpan cap = TimeSpan.FromMilliseconds(Env("PELLATOR_SETTLE_MAX_MS", 3000));

        static int Env(string name, int dflt) => int.TryParse(Environment.GetEnvironmentVariable(name), out var v) ? v : dflt;

        static IReadOnlyList<Page> Popups() => PopupNavigation.PopupStack;

        public static int Main(string[] args)
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            // the phone's language (PELLATOR_LANG, default en-US)
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture =
                new CultureInfo(Environment.GetEnvironmentVariable("PELLATOR_LANG") ?? "en-US");
            AppDomain.CurrentDomain.UnhandledException += (s, e) => MainLoop.Report((Exception)e.ExceptionObject);
            if (Environment.GetEnvironmentVariable("PELLATOR_TRACE") == "1")   // also show exceptions the app catches
                AppDomain.CurrentDomain.FirstChanceException += (s, e) =>
                    Console.WriteLine($"trace: {e.Exception.GetType().Name}: {e.Exception.Message.Replace('\n', ' ')} {e.Exception.StackTrace?.Split('\n')[0].Trim()}");
            System.Threading.Tasks.TaskScheduler.UnobservedTaskException += (s, e) => e.SetObserved();
            ConfigureDevice();                       // settings, home folder, device state (before anything else)
            loop = new MainLoop();
            loop.Invoke(() =>
            {
                Device.PlatformServices = new PlatformServices(loop);
                Device.Info = new HostDeviceInfo();
                // The idiom is always Phone here, whereas Xamarin.Forms on Android chooses Tablet
                // when the screen's smallest width is 600 or more.
                Device.SetIdiom(TargetIdiom.Phone);
                Device.SetFlags(Array.Empty<string>());
                Ticker.SetDefault(loop.Ticker ??= new HostTicker());
                // DependencyService scans the loaded assemblies once, on first use: load the app's
                // references first (Xamarin.Forms.Xaml brings the XAML resource loader).
                foreach (var r in AppAssembly.GetReferencedAssemblies().Append(typeof(Xamarin.Forms.Xaml.XamlParseException).Assembly.GetName()))
                    try { Assembly.Load(r); } catch (Exception) { }
                DependencyService.Register<ISystemResourcesProvider, SystemResources>();
                RegisterDevice();
                var app = CreateApp();
                Application.SetCurrentApplication(app);
                nav = new Navigator(app) { Popups = Popups, PopupAssembly = typeof(Rg.Plugins.Popup.Pages.PopupPage).Assembly };
                loop.AfterWork = nav.Sync;
                app.SendStart();
                nav.Sync();
            });
            loop.Settle(quiet, cap);
            Show();
            Console.WriteLine(ReadyMarker);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line == "quit" || line == "exit") break;
                var parts = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                var cmd = parts[0].ToLowerInvariant();
                var rest = parts.Length > 1 ? parts[1].Trim() : "";
                if (cmd == "wait" && double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out var secs))
                    Thread.Sleep(TimeSpan.FromSeconds(secs));
                else if (cmd != "screen")
                    loop.Invoke(() => Execute(cmd, rest));
                loop.Settle(quiet, cap);
                Show();
            }
            return 0;
        }

        static void Show()
        {
            string text = null;
            loop.Invoke(() => text = nav == null ? "=== no app (it failed to start) ===\n" + Screen.EndMarker : screen.Render(nav, Popups()));
            Console.WriteLine(text ?? Screen.EndMarker);
            Console.Out.Flush();
        }

        static void Execute(string cmd, string rest)
        {
            switch (cmd)
            {
                case "tap": Tap(rest); break;
                case "type": Type(rest); break;
                case "ok": case "cancel": Answer(cmd == "ok" ? "ok" : "cancel"); break;
                case "back": nav.Back(() => PopupNavigation.PopAsync()); break;
                case "pin":
                    if (screen.LastMap == null) { Say("no map on screen"); break; }
                    if (!int.TryParse(rest, out var n) || n < 1 || n > screen.LastMap.Pins.Count) { Say("no such pin"); break; }
                    screen.LastMap.SendPinClicked(screen.LastMap.Pins[n - 1]);
                    break;
                case "mapclick":
                    if (screen.LastMap == null) { Say("no map on screen"); break; }
                    screen.LastMap.SendMapClicked(screen.LastMap.CameraPosition.Target);
                    break;
                default:
                    if (!DeviceCommand(cmd, rest))
                        Say("commands: tap N|TEXT, type N TEXT, ok, cancel, back, pin N, mapclick, gps LAT LON|off, net on|off, wait S, screen, quit");
                    break;
            }
        }

        static void Say(string s) => Console.WriteLine("host: " + s);

        /// <summary>Item N, or the first item showing TEXT (exactly, else in part; the innermost one if nested), or named #NAME.</summary>
        static Screen.Item Find(string what)
        {
            if (int.TryParse(what, out var n)) return screen.Items.FirstOrDefault(i => i.N == n);
            what = what.TrimStart('#');
            Screen.Item Innermost(Func<Screen.Item, bool> match)
            {
                var all = screen.Items.Where(match).ToList();
                return all.FirstOrDefault(i => !all.Any(o => o != i && Inside(o.View, i.View)));
            }
            return Innermost(i => i.Texts.Any(t => string.Equals(t?.Trim(), what, StringComparison.OrdinalIgnoreCase)))
                ?? Innermost(i => i.Texts.Any(t => t != null && t.IndexOf(what, StringComparison.OrdinalIgnoreCase) >= 0))
                ?? screen.Items.FirstOrDefault(i => i.Name != null && (string.Equals(i.Name, what, StringComparison.OrdinalIgnoreCase) || i.Name.Split('.').Contains(what, StringComparer.OrdinalIgnoreCase)))
                ?? screen.Items.FirstOrDefault(i => i.Line.StartsWith(what, StringComparison.OrdinalIgnoreCase));
        }

        static bool Inside(Element e, Element ancestor)
        {
            for (var p = e.Parent; p != null; p = p.Parent) if (p == ancestor) return true;
            return false;
        }

        static void Tap(string what)
        {
            if (screen.Dialog is ActionSheetArguments sheet)
            {
                var buttons = (sheet.Buttons ?? Enumerable.Empty<string>()).ToList();
                string pick = int.TryParse(what, out var k) && k >= 1 && k <= buttons.Count ? buttons[k - 1]
                    : buttons.Concat(new[] { sheet.Destruction, sheet.Cancel }).FirstOrDefault(b => b != null && string.Equals(b, what, StringComparison.OrdinalIgnoreCase));
                if (pick == null) { Say("no such button"); return; }
                Close(sheet); sheet.SetResult(pick);
                return;
            }
            if (screen.Dialog != null) { Say("an alert is open: ok or cancel"); return; }
            var item = Find(what);
            if (item == null) { Say($"nothing to tap: {what}"); return; }
            switch (item.View)
            {
                // Only Clicked is raised; on a phone a touch also sends Pressed and then Released
                // to the button before Clicked.
                case Button b: b.SendClicked(); break;
                case ImageButton ib: ib.SendClicked(); break;
                // The value is flipped directly, so a disabled or input-transparent CheckBox or
                // Switch still changes here, which a touch on Android would not do.
                case CheckBox cb: cb.IsChecked = !cb.IsChecked; break;
                case Switch sw: sw.IsToggled = !sw.IsToggled; break;
                case CarouselView cv:
                    var count = (cv.ItemsSource as System.Collections.IEnumerable)?.Cast<object>().Count() ?? 0;
                    // A tap here moves the carousel to its next item, which on a phone takes a
                    // swipe; at the last item the position stays put.
                    if (cv.Position + 1 < count) cv.Position++; else Say("carousel is at its last item");
                    break;
                case Map m: m.SendMapClicked(m.CameraPosition.Target); break;
                case InputView iv: iv.Focus(); break;
                case View v:
                    // Every tap and click recognizer fires once, even one whose
                    // NumberOfTapsRequired is 2 and which on a device needs a double tap.
                    foreach (var g in v.GestureRecognizers.ToList())
                        if (g is TapGestureRecognizer t) t.SendTapped(v);
                        else if (g is ClickGestureRecognizer c) c.SendClicked(v, ButtonsMask.Primary);
                    break;
            }
        }

        static void Type(string rest)
        {
            var parts = rest.Split(' ', 2);
            var item = Find(parts[0]);
            var text = parts.Length > 1 ? parts[1] : "";
            switch (item?.View)
            {
                // The whole text arrives in one assignment, so TextChanged fires once, not once
                // per keystroke, and Completed follows even though a phone sends it only for the
                // return key.
                case Entry e: e.Text = text; e.SendCompleted(); break;
                case Editor ed: ed.Text = text; ed.SendCompleted(); break;
                case SearchBar sb: sb.Text = text; sb.OnSearchButtonPressed(); break;
                case SfCalendar cal:
                    var d = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    if (d.Length >= 1 && Screen.TryDate(d[0], out var from) && Screen.TryDate(d[^1], out var to)) cal.SelectRange(from, to);
                    else Say("type N YYYY-MM-DD YYYY-MM-DD");
                    break;
                default: Say($"nothing to type into: {parts[0]}"); break;
            }
        }

        static void Close(object dialog) => nav.Dialogs.Remove(dialog);

        static void Answer(string how)
        {
            switch (screen.Dialog ?? nav.Dialogs.LastOrDefault())
            {
                case AlertArguments a: Close(a); a.SetResult(how == "ok" && a.Accept != null); break;
                case ActionSheetArguments s:
                    Close(s);
                    s.SetResult(how == "ok" ? (s.Buttons?.FirstOrDefault() ?? s.Destruction ?? s.Cancel) : s.Cancel);
                    break;
                default: Say("no alert open"); break;
            }
        }
    }
}
