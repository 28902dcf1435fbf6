// Stand-in for the phone/platform (host) part: the main thread, its loop, timers, the
// animation ticker and the Xamarin.Forms platform services, all headless.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    /// <summary>The UI thread: one queue of work, timers and the animation ticker, run by one thread.</summary>
    public sealed class MainLoop : SynchronizationContext
    {
        readonly Queue<Action> queue = new Queue<Action>();
        readonly List<(DateTime due, TimeSpan every, Func<bool> tick)> timers = new List<(DateTime, TimeSpan, Func<bool>)>();
        readonly Thread thread;
        long lastBusy = DateTime.UtcNow.Ticks;
        bool running;
        public HostTicker Ticker;
        public Action AfterWork;          // run after each batch of work (the platform's bookkeeping)
        public static MainLoop Instance;

        public MainLoop()
        {
            Instance = this;
            thread = new Thread(Run) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public bool IsMainThread => Thread.CurrentThread == thread;

        public override void Post(SendOrPostCallback d, object state) => Enqueue(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsMainThread) { d(state); return; }
            Invoke(() => d(state));
        }

        public override SynchronizationContext CreateCopy() => this;

        public void Enqueue(Action a)
        {
            lock (queue) { queue.Enqueue(a); Monitor.Pulse(queue); }
        }

        /// <summary>Runs a on the main thread and waits for it; exceptions are reported, not thrown.</summary>
        public void Invoke(Action a)
        {
            if (IsMainThread) { Guard(a); return; }
            var done = new ManualResetEventSlim();
            Enqueue(() => { try { Guard(a); } finally { done.Set(); } });
            if (!done.Wait(TimeSpan.FromSeconds(30))) Console.WriteLine("error: the main thread is blocked (30 s)");
        }

        public void StartTimer(TimeSpan every, Func<bool> tick)
        {
            lock (queue) { timers.Add((DateTime.UtcNow + every, every, tick)); Monitor.Pulse(queue); }
        }

        public void Wake() { lock (queue) Monitor.Pulse(queue); }

        /// <summary>Time since the loop last did any work (queue item, timer or animation frame).</summary>
        public TimeSpan Idle
        {
            get
            {
                lock (queue)
                    if (queue.Count > 0 || running) return TimeSpan.Zero;
                return new TimeSpan(DateTime.UtcNow.Ticks - Interlocked.Read(ref lastBusy));
            }
        }

        /// <summary>Blocks the caller until the loop has been idle for quiet, or max has passed.</summary>
        public void Settle(TimeSpan quiet, TimeSpan max)
        {
            var end = DateTime.UtcNow + max;
            Thread.Sleep(20);
            while (DateTime.UtcNow < end && Idle < quiet) Thread.Sleep(20);
        }

        void Run()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                Action work = null;
                var due = new List<Func<bool>>();
                lock (queue)
                {
                    if (queue.Count == 0)
                    {
                        var wait = TimeSpan.FromMilliseconds(Ticker != null && Ticker.On ? 16 : 1000);
                        foreach (var t in timers)
                        {
                            var left = t.due - DateTime.UtcNow;
                            if (left < wait) wait = left;
                        }
                        if (wait > TimeSpan.Zero) Monitor.Wait(queue, wait);
                    }
                    if (queue.Count > 0) work = queue.Dequeue();
                    var now = DateTime.UtcNow;
                    for (int i = 0; i < timers.Count && work == null; i++)
                        if (timers[i].due <= now)
                        {
                            var t = timers[i];
                            timers.RemoveAt(i--);
                            due.Add(() => { if (t.tick()) StartTimer(t.every, t.tick); return true; });
                        }
                    running = work != null || due.Count > 0 || (Ticker != null && Ticker.On);
                }
                // Exceptions from queued work, timers and animation frames are only reported and
                // the loop carries on, whereas on Android an exception left unhandled on the main
                // thread ends the app.
                if (work != null) Guard(work);
                foreach (var t in due) Guard(() => t());
                if (Ticker != null && Ticker.On) Guard(Ticker.Frame);
                if (running)
                {
                    Guard(AfterWork);
                    Interlocked.Exchange(ref lastBusy, DateTime.UtcNow.Ticks);
                    lock (queue) running = false;
                }
            }
        }

        public static void Guard(Action a)
        {
            if (a == null) return;
            try { a(); }
            catch (Exception e) { Report(e); }
        }

        /// <summary>One line per failure: type, message, where it was thrown (and its innermost cause).</summary>
        public static void Report(Exception e)
        {
            while (e is TargetInvocationException || (e is AggregateException ae && ae.InnerExceptions.Count == 1))
                e = e.InnerException;
            var line = Describe(e);
            var inner = e.InnerException;
            while (inner?.InnerException != null) inner = inner.InnerException;
            if (inner != null) line += " <- " + Describe(inner);
            Console.WriteLine("error: " + line);
        }

        static string Describe(Exception e)
        {
            var at = e.StackTrace?.Split('\n')[0].Trim() ?? "";
            return $"{e.GetType().FullName}: {e.Message.Replace('\n', ' ')} {at}";
        }
    }

    /// <summary>Animation clock: while animations run, the loop sends it a frame every 16 ms.</summary>
    public sealed class HostTicker : Ticker
    {
        readonly System.Diagnostics.Stopwatch clock = new System.Diagnostics.Stopwatch();
        public bool On;
        protected override void EnableTimer() { On = true; clock.Restart(); MainLoop.Instance.Wake(); }
        protected override void DisableTimer() { On = false; }
        public void Frame()
        {
            var step = clock.ElapsedMilliseconds;
            clock.Restart();
            SendSignals((int)Math.Max(step, 1));
        }
    }

    public sealed class HostDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// The screen size and scaling factor are fixed numbers here, whereas Xamarin.Forms on
        /// Android reads them from the display's metrics.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 2220);
        public override Size ScaledScreenSize => new Size(392.7, 807.3);
        public override double ScalingFactor => 2.75;
    }

    public sealed class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var d = new ResourceDictionary();
            // Each system style is an empty Label style with no setters, whereas on Android
            // Xamarin.Forms fills these styles with the platform's text appearance, such as font
            // size and colour.
            foreach (var key in new[] { Device.Styles.TitleStyleKey, Device.Styles.SubtitleStyleKey, Device.Styles.BodyStyleKey,
                Device.Styles.CaptionStyleKey, Device.Styles.ListItemTextStyleKey, Device.Styles.ListItemDetailTextStyleKey })
                d[key] = new Style(typeof(Label));
            return d;
        }
    }

    public sealed class PlatformServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();
        readonly MainLoop loop;
        public PlatformServices(MainLoop loop) { this.loop = loop; }

        public bool IsInvokeRequired => !loop.IsMainThread;
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// The theme is always Light here, whereas on Android Xamarin.Forms follows the system's
        /// night mode setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public void BeginInvokeOnMainThread(Action action) => loop.Enqueue(action);
        public Ticker CreateTicker() => loop.Ticker ??= new HostTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input)
        {
            var sb = new StringBuilder();
            foreach (var b in MD5.HashData(Encoding.UTF8.GetBytes(input))) sb.Append(b.ToString("x2"));
            return sb.ToString();
        }
        public Color GetNamedColor(string name) => Color.Default;
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10, NamedSize.Small => 14, NamedSize.Medium => 17, NamedSize.Large => 22,
            NamedSize.Body => 16, NamedSize.Caption => 12, NamedSize.Header => 96, NamedSize.Title => 24,
            NamedSize.Subtitle => 16, _ => 14,
        };
        /// <summary>
        /// Every view measures as 100 by 20 whatever its content and constraints, whereas on
        /// Android the native renderer measures the actual view.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => http.GetStreamAsync(uri, cancellationToken);
        public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStorage();
        /// <summary>
        /// Opening a URI only prints it, whereas on Android Xamarin.Forms starts an activity that
        /// opens it.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine("browser: " + uri);
        public void QuitApplication() => Console.WriteLine("app: quit requested");
        public void StartTimer(TimeSpan interval, Func<bool> callback) => loop.StartTimer(interval, callback);
    }

    /// <summary>The app's private storage: a folder under the home (documents) folder.</summary>
    sealed class FolderStorage : IIsolatedStorageFile
    {
        static string P(string path) => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), ".isolated", path);
        public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(P(path)); return Task.CompletedTask; }
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(P(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(P(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(P(path))));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(P(path)));
            return Task.FromResult<Stream>(new FileStream(P(path), mode, access, share));
        }
    }
}
