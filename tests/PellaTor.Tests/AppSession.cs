using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace PellaTor.Tests
{
    /// <summary>
    /// Runs the app as a user does: the API stand-in (one for the whole run) and, per session,
    /// the host program with a fresh home folder, driven by typed commands; each command gives
    /// back the screen the host prints.
    /// </summary>
    public sealed class AppSession : IDisposable
    {
        static readonly string sRoot = FindRoot();
        static readonly string sConfig = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)).Parent.Name;
        static readonly Lazy<string> oApi = new Lazy<string>(StartApi);
        static readonly List<string> lApiOutput = new List<string>();

        readonly Process oHost;
        readonly StringBuilder sbOutput = new StringBuilder();
        readonly object oLock = new object();
        public readonly string Home;
        public string Screen { get; private set; }

        public static string ApiUrl => oApi.Value;

        /// <summary>Lines the API stand-in has printed (panic alerts, tour requests...).</summary>
        public static string ApiOutput { get { lock (lApiOutput) return string.Join("\n", lApiOutput); } }

        public AppSession(string Home = null, params (string Key, string Value)[] Settings)
        {
            this.Home = Home ?? Directory.CreateTempSubdirectory("pellator-home-").FullName;
            var psi = new ProcessStartInfo("dotnet", Quote(Path.Combine(sRoot, "stubs", "Host", "bin", sConfig, "net10.0", "Host.dll")))
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
            };
            psi.Environment["PELLATOR_HOME"] = this.Home;
            psi.Environment["PELLATOR_API"] = ApiUrl;
            foreach (var s in Settings) psi.Environment[s.Key] = s.Value;
            oHost = Process.Start(psi);
            oHost.OutputDataReceived += (s, e) => { if (e.Data != null) lock (oLock) { sbOutput.AppendLine(e.Data); Monitor.PulseAll(oLock); } };
            oHost.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (oLock) sbOutput.AppendLine("stderr: " + e.Data); };
            oHost.BeginOutputReadLine();
            oHost.BeginErrorReadLine();
            Screen = ReadUntil("--- ready ---", 60);
        }

        /// <summary>Sends one command and returns the screen printed after it.</summary>
        public string Do(string Command, int Seconds = 60)
        {
            oHost.StandardInput.WriteLine(Command);
            oHost.StandardInput.Flush();
            return Screen = ReadUntil("--- end of screen ---", Seconds);
        }

        /// <summary>Waits (in steps of one second) until the screen shows Text.</summary>
        public string WaitFor(string Text, int Seconds = 20)
        {
            for (int i = 0; i < Seconds && !Screen.Contains(Text); i++) Do("wait 1");
            Assert.True(Screen.Contains(Text), "not shown: " + Text + "\n" + Screen);
            return Screen;
        }

        /// <summary>From a new home: the splash, then the login page.</summary>
        public static AppSession AtLogin()
        {
            var o = new AppSession();
            o.WaitFor("v_User_Login");
            return o;
        }

        /// <summary>From a new home: Omit on the login page, the guest's Welcome.</summary>
        public static AppSession AsGuest()
        {
            var o = AtLogin();
            o.Do("tap #btnOmit");
            o.WaitFor("v_Main_Welcome");
            return o;
        }

        /// <summary>On the login page: signs in, by default as the seed's ana@pellator.example, to
        /// Welcome.</summary>
        public AppSession SignIn(string Email = "ana@pellator.example", string Password = "secret1")
        {
            Do("type #User_Email " + Email);
            Do("type #User_Password " + Password);
            Do("tap #btnLogin");
            WaitFor("page: v_Main_Welcome");
            return this;
        }

        /// <summary>From Welcome: Start (its text in the app's language), the first-time
        /// tutorial left with back, the map.</summary>
        public AppSession ToMap(string Start = "Start")
        {
            Do("tap " + Start);
            WaitFor("page: v_Main_Tutorial");
            Do("back");
            WaitFor("page: v_App_Main_Map");
            return this;
        }

        /// <summary>On the map: taps a category button until the pin labelled Pin shows (a tap
        /// while a load still holds the buttons disabled, or before the cache is filled, shows
        /// nothing new).</summary>
        public AppSession Category(string Button, string Pin)
        {
            for (int i = 0; i < 6 && !Do("tap " + Button).Contains(": " + Pin + " ("); i++)
            {
                // A new map page (menu, Home) reloads the map's cache.
                if (i != 2) { Do("wait 2"); continue; }
                Do("tap #btn_Menu");
                WaitFor("page: v_App_Main_Menu");
                Do("tap #ctl_Menu_01");
                Do("wait 2");
                if (Screen.Contains("page: v_Main_Tutorial")) Do("back");
                WaitFor("page: v_App_Main_Map");
            }
            WaitFor(": " + Pin + " (");
            return this;
        }

        /// <summary>Calls the API stand-in directly, as another device would (a form body for POST),
        /// and returns the answer's body.</summary>
        public static string CallApi(HttpMethod Verb, string Method, params (string Key, string Value)[] Form)
        {
            using var c = new HttpClient();
            var oRequest = new HttpRequestMessage(Verb, ApiUrl + "v1/client/" + Method);
            if (Verb == HttpMethod.Post) oRequest.Content = new FormUrlEncodedContent(Form.ToDictionary(f => f.Key, f => f.Value));
            return c.Send(oRequest).Content.ReadAsStringAsync().Result;
        }

        /// <summary>How many files the host process holds open on the app's database.</summary>
        public int DatabaseHandles() => Directory.GetFiles("/proc/" + oHost.Id + "/fd").Count(f =>
        {
            try { return File.ResolveLinkTarget(f, false)?.FullName.EndsWith("DBRenreRen.db") == true; }
            catch (IOException) { return false; }
        });

        /// <summary>The number the host gives the pin labelled Title on the shown screen.</summary>
        public string Pin(string Title) => Regex.Match(Screen, @"pin (\d+): " + Regex.Escape(Title) + " ").Groups[1].Value;

        string ReadUntil(string Marker, int Seconds)
        {
            DateTime dEnd = DateTime.UtcNow.AddSeconds(Seconds);
            lock (oLock)
            {
                while (true)
                {
                    string s = sbOutput.ToString();
                    int i = s.IndexOf(Marker, StringComparison.Ordinal);
                    if (i >= 0)
                    {
                        sbOutput.Remove(0, i + Marker.Length);
                        return s.Substring(0, i);
                    }
                    if (oHost.HasExited || DateTime.UtcNow > dEnd)
                        throw new Exception("the host gave no '" + Marker + "'; it printed:\n" + s);
                    Monitor.Wait(oLock, 500);
                }
            }
        }

        public void Dispose()
        {
            try { oHost.StandardInput.WriteLine("quit"); if (!oHost.WaitForExit(5000)) oHost.Kill(true); } catch (Exception) { }
        }

        static string StartApi()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)l.LocalEndpoint).Port + "/";
            l.Stop();
            var psi = new ProcessStartInfo("dotnet", Quote(Path.Combine(sRoot, "stubs", "Api", "bin", sConfig, "net10.0", "Api.dll")) + " --urls " + url)
            {
                RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false, WorkingDirectory = Path.Combine(sRoot, "stubs", "Api"),
            };
            var p = Process.Start(psi);
            p.OutputDataReceived += (s, e) => { if (e.Data != null) lock (lApiOutput) lApiOutput.Add(e.Data); };
            p.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (lApiOutput) lApiOutput.Add(e.Data); };
            p.BeginOutputReadLine();
            p.BeginErrorReadLine();
            AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { p.Kill(true); } catch (Exception) { } };
            using (var c = new HttpClient())
                for (int i = 0; i < 300 && !p.HasExited; i++)
                {
                    try { c.GetAsync(url + "v1/client/language").Wait(); return url; }
                    catch (Exception) { Thread.Sleep(200); }
                }
            throw new Exception("the API stand-in did not start:\n" + ApiOutput);
        }

        static string FindRoot()
        {
            var d = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(d.FullName, "PellaTor.sln"))) d = d.Parent;
            return d.FullName;
        }

        static string Quote(string s) => "\"" + s + "\"";
    }
}
