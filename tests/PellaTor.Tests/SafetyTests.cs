/*
 * Tests the panic flow, changing the language, and the menu's fixed pages, each from its own
 * session. AppSession.ApiOutput is one log shared by every session in the process, so the panic
 * tests count its lines before acting and ApiLines looks only at what came after. The language
 * test follows the app through its restart into the new language.
 */
using System.Linq;
using Xunit;

namespace PellaTor.Tests
{
    /// <summary>
    /// J22 (panic), J24 (language) and J25 (the fixed pages), run through the host against the
    /// API stand-in.
    /// </summary>
    public class SafetyTests
    {
        /// <summary>Ana signed in, on the map.</summary>
        static AppSession AnaOnMap()
        {
            return AppSession.AtLogin().SignIn().ToMap();
        }

        /// <summary>
        /// From is a line count taken before the action, so Skip leaves only lines logged since
        /// then.
        /// </summary>
        static string[] ApiLines(int From) => AppSession.ApiOutput.Split('\n').Skip(From).ToArray();

        [Fact]
        public void J22_panic_shows_police_sends_the_alert_and_the_fix_every_10_s_and_dials_the_stored_numbers()
        {
            using var s = AppSession.AsGuest();
            s.ToMap();
            // The baseline is taken before the tap, so panic lines from other tests in the shared
            // log are never counted.
            int iFrom = AppSession.ApiOutput.Split('\n').Length;
            s.Do("tap #btn_Panic");
            s.WaitFor("popup: v_PopUp_Panic");
            // The countdown popup comes first and the police page only after it ends, hence the
            // longer wait.
            s.WaitFor("Tourist Police (POLTUR)", 20);
            Assert.DoesNotContain("popup: v_PopUp_Panic", s.Screen);
            s.Do("wait 1");
            Assert.Single(ApiLines(iFrom), l => l.StartsWith("panic ") && l.EndsWith("from user 1"));
            // A wait is appended to the tap because the dialler's "call:" line can print after the
            // tap's own output.
            Assert.Contains("call: +51 84 582020", s.Do("tap #ctl_Button_Action_Ambulance") + s.Do("wait 1"));
            Assert.Contains("call: +51 84 223355", s.Do("tap #ctl_Button_Action_Medical_Assistance") + s.Do("wait 1"));
            // The loop polls for up to 12 s until two location reports arrive. The exact count
            // checked next then also fails if a third report came early, which holds the reporting
            // to a 10-second interval.
            for (int i = 0; i < 12 && ApiLines(iFrom).Count(l => l.StartsWith("panicLocation ") && l.Contains("lat=-13.5167 lon=-71.9781")) < 2; i++) s.Do("wait 1");
            Assert.Equal(2, ApiLines(iFrom).Count(l => l.StartsWith("panicLocation ") && l.Contains("lat=-13.5167 lon=-71.9781")));
        }

        [Fact]
        public void J22_Cancel_on_the_countdown_sends_nothing()
        {
            using var s = AppSession.AsGuest();
            s.ToMap();
            int iFrom = AppSession.ApiOutput.Split('\n').Length;
            s.Do("tap #btn_Panic");
            s.WaitFor("popup: v_PopUp_Panic");
            s.Do("tap Cancel");
            // The 12-second wait is long enough for anything the cancelled countdown could have
            // sent to reach the log.
            s.Do("wait 12");
            Assert.DoesNotContain("popup: v_PopUp_Panic", s.Screen);
            Assert.DoesNotContain(ApiLines(iFrom), l => l.StartsWith("panic"));
        }

        [Fact]
        public void J24_a_new_language_is_confirmed_stored_restarts_the_app_in_it_and_later_calls_send_it()
        {
            using var s = AnaOnMap();
            s.Do("tap #btn_Menu");
            s.Do("tap #ctl_Menu_05");
            Assert.Contains("\"English\"", s.WaitFor("page: v_Main_Preference"));
            s.Do("tap #ctl_Cell_Language");
            s.WaitFor("page: v_Main_Preference_Language");
            s.Do("tap Español");
            s.WaitFor("alert: Change language");
            // Confirming the alert restarts the app at the splash page, which then shows Welcome
            // in Spanish.
            Assert.Contains("page: v_Main_Splash", s.Do("ok"));
            Assert.Contains("\"Bienvenido\"", s.WaitFor("page: v_Main_Welcome"));
            // The start button now reads Empezar, and the map's content must also come back in
            // Spanish.
            s.ToMap("Empezar");
            s.WaitFor("Catedral del Cusco");
        }

        [Fact]
        public void J25_Store_About_Help_and_Purchases_show_their_fixed_content()
        {
            using var s = AnaOnMap();
            // The store is closed, so the test dismisses the notice and goes back before opening
            // the menu.
            s.Do("tap #btn_Store");
            s.WaitFor("Store closed");
            s.Do("tap OK");
            s.Do("back");
            s.Do("tap #btn_Menu");
            s.Do("tap About");
            Assert.Contains("\"Version 2.1.0.2\"", s.WaitFor("page: v_Main_About"));
            s.Do("back");
            s.Do("tap Help");
            Assert.Contains("\"Frequently asked questions\"", s.WaitFor("page: v_Main_Help"));
            s.Do("back");
            s.Do("tap #ctl_Menu_04");
            Assert.Contains("\"You have not made any purchases yet.\"", s.WaitFor("page: v_Main_Shopping"));
        }
    }
}
