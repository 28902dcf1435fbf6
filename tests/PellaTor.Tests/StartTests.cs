/*
 * Tests the first start, the login skip, and the Welcome page's download of configuration and
 * languages into the app's SQLite file. Database finds that file anywhere under a session's home
 * directory. A second session started on the same home acts as a restart with the stored token and
 * data. Named values passed to AppSession switch the network off and point the API at an
 * unreachable port for the offline case.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using PellaTor.Class;
using SQLite;
using Xunit;

namespace PellaTor.Tests
{
    /// <summary>
    /// J1 (start) and J6 (Welcome), run through the host against the API stand-in.
    /// </summary>
    public class StartTests
    {
        /// <summary>
        /// Single requires exactly one database file under the home. Callers dispose the connection
        /// with using before the session goes on.
        /// </summary>
        static SQLiteConnection Database(AppSession s)
            => new SQLiteConnection(Directory.GetFiles(s.Home, "DBRenreRen.db", SearchOption.AllDirectories).Single(), true);

        [Fact]
        public void J1_fresh_start_reaches_login_and_a_stored_token_reaches_Welcome()
        {
            string home;
            // A session without a home starts from nothing, so the splash page is followed by
            // login.
            using (var s = new AppSession())
            {
                Assert.Contains("page: v_Main_Splash", s.Screen);
                s.WaitFor("page: v_User_Login");
                Assert.Contains("\"someone@pellator.example\"", s.Do("type #User_Email someone@pellator.example"));
                s.Do("tap #btnOmit");
                s.WaitFor("page: v_Main_Welcome");
                // The home is kept past disposal so the second session finds the token stored by
                // skipping login and goes straight to Welcome.
                home = s.Home;
            }
            using (var s = new AppSession(home))
                s.WaitFor("page: v_Main_Welcome");
        }

        [Fact]
        public void J6_Welcome_stores_the_served_configuration_and_languages_and_Start_opens_the_map()
        {
            using var s = AppSession.AsGuest();
            // The wait gives Welcome time to store what the server sent before the database is
            // read.
            s.Do("wait 2");
            using (var db = Database(s))
            {
                // ToDictionary throws on a repeated Id, so this also requires each setting to be
                // stored once. The next check requires exactly the ids 1 to 19.
                var config = db.Query<c_SystemConfiguration.TSystemConfiguration>("SELECT * FROM TSystemConfiguration").ToDictionary(r => r.Id, r => r.Value);
                Assert.Equal(Enumerable.Range(1, 19), config.Keys.OrderBy(k => k));
                Assert.Equal("2.1.0.2", config[(int)c_SystemConfiguration.e_SystemConfiguration.Version]);
                Assert.False(string.IsNullOrEmpty(config[(int)c_SystemConfiguration.e_SystemConfiguration.Phone_Ambulance]));
                Assert.False(string.IsNullOrEmpty(config[(int)c_SystemConfiguration.e_SystemConfiguration.Phone_Medical_Assistance]));
                // Codes are sorted before comparing, so the order rows were stored in does not
                // matter.
                Assert.Equal(new[] { "en", "es" }, db.Query<c_Language.TLanguage>("SELECT * FROM TLanguage").Select(l => l.Code).OrderBy(c => c));
            }
            s.Do("tap Start");
            s.WaitFor("page: v_App_Main_Map");
        }

        [Fact]
        public void J6_offline_Welcome_shows_the_no_internet_message_and_keeps_the_stored_languages()
        {
            string home;
            using (var s = AppSession.AsGuest())
            {
                // The first, online run stores the languages that the offline run must keep.
                s.Do("wait 2");
                home = s.Home;
            }
            // offline, the API can't be reached either
            using (var s = new AppSession(home, ("PELLATOR_NET", "off"), ("PELLATOR_API", "http://127.0.0.1:1/")))
            {
                // Besides the message, the offline start must leave the two stored languages in
                // place.
                s.WaitFor("No internet connection");
                using (var db = Database(s))
                    Assert.Equal(new[] { "en", "es" }, db.Query<c_Language.TLanguage>("SELECT * FROM TLanguage").Select(l => l.Code).OrderBy(c => c));
            }
        }
    }
}
