using System;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

namespace PellaTor.Tests
{
    /// <summary>
    /// J2 sign in, J3 guest, J4 register, J5 forgot password, J10 side menu and J23 account, run
    /// through the host against the API stand-in. A field marked by the page prints "(marked)".
    /// </summary>
    public class AccountTests
    {
        /// <summary>
        /// The login page of a new home. The map's audio radar keeps the host's loop busy, so every
        /// command waits the host's full settle cap; a shorter cap keeps the menu sessions short
        /// (results that take longer are waited for with WaitFor).
        /// </summary>
        static AppSession AtLoginQuick()
        {
            var s = new AppSession(null, ("PELLATOR_SETTLE_MAX_MS", "1000"));
            // Waiting here makes the helper return only once the login page shows, so a test's
            // first command never lands on an earlier page.
            s.WaitFor("page: v_User_Login");
            return s;
        }

        /// <summary>Welcome → Start → (tutorial, left with back) → map → Menu.</summary>
        static string OpenMenu(AppSession s)
        {
            s.ToMap();
            s.Do("tap #btn_Menu");
            // The menu's screen text is returned so callers can assert on which entries and which
            // user name it shows.
            return s.WaitFor("page: v_App_Main_Menu");
        }

        [Fact]
        public void J2_sign_in_marks_a_malformed_email_clears_a_wrong_password_and_reaches_Welcome_with_the_password_as_typed()
        {
            using var s = AppSession.AtLogin();
            s.Do("type #User_Email ana@pellator");
            s.Do("type #User_Password secret1");
            s.Do("tap #btnLogin");
            // ana@pellator has no domain suffix, so the page flags the field itself; the next
            // assert shows this happens without any popup.
            Assert.Contains("\"ana@pellator\" (marked)", s.Do("wait 1"));
            Assert.DoesNotContain("popup:", s.Screen);

            s.Do("type #User_Email ana@pellator.example");
            s.Do("type #User_Password wrong");
            s.Do("tap #btnLogin");
            s.WaitFor("Login failed");
            // Dismissing the failure popup returns the screen, where the password entry is both
            // emptied and flagged.
            Assert.Contains("entry \"Password\": \"\" (marked)", s.Do("tap OK"));

            s.Do("type #User_Password secret1");
            s.Do("tap #btnLogin");
            // Retyping the correct password on the same page is enough to reach Welcome after the
            // failed attempt.
            s.WaitFor("page: v_Main_Welcome");

            // a password that starts with a space is sent as typed
            string email = "sp" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@pellator.example";
            // Registering through the API keeps the register page out of account creation, so only
            // the login page's handling of the leading space is under test.
            AppSession.CallApi(HttpMethod.Post, "user/register", ("Email", email), ("Password", " pw1"), ("Name", "Sol"));
            using var s2 = AppSession.AtLogin().SignIn(email, " pw1");
        }

        [Fact]
        public void J3_J10_guest_menu_offers_login_and_a_signed_in_menu_logs_out()
        {
            using var s = AtLoginQuick();
            // #btnOmit enters as a guest without signing in.
            s.Do("tap #btnOmit");
            s.WaitFor("page: v_Main_Welcome");
            string menu = OpenMenu(s);
            Assert.Contains("\"Guest\"", menu);
            Assert.DoesNotContain("My account", menu);
            Assert.DoesNotContain("Log out", menu);
            // In the guest menu, #ctl_Menu_11 leads back to the login page.
            s.Do("tap #ctl_Menu_11");
            s.WaitFor("page: v_User_Login");

            s.SignIn();
            menu = OpenMenu(s);
            Assert.Contains("\"Ana Quispe\"", menu);
            Assert.Contains("\"ana@pellator.example\"", menu);
            // Once the user is signed in, the menu drops that login entry. #ctl_Menu_10 logs out,
            // which shows as landing on the login page again.
            Assert.DoesNotContain("#ctl_Menu_11", menu);
            s.Do("tap #ctl_Menu_10");
            s.WaitFor("page: v_User_Login");
        }

        [Fact]
        public void J5_J4_forgot_password_then_register_with_a_taken_email_and_a_new_one()
        {
            using var s = AppSession.AtLogin();
            s.Do("tap #btnForgot");
            s.WaitFor("page: v_User_Forgot");
            // Submitting with the mail field still empty flags #User_Mail in the returned screen.
            Assert.Contains("\"\" (marked)  #User_Mail", s.Do("tap #ctl_Content"));
            s.Do("type #User_Mail ana@pellator.example");
            s.Do("tap #ctl_Content");
            s.WaitFor("Check your email");
            Assert.Contains("page: v_User_Login", s.Do("tap OK"));
            Assert.Contains("password reset mail to ana@pellator.example", AppSession.ApiOutput);

            // A random eight-character suffix keeps the new address unused across reruns.
            string email = "reg" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@pellator.example";
            s.Do("tap #btnRegister");
            s.WaitFor("page: v_User_Register");
            s.Do("type #User_Name Bea");
            s.Do("type #User_LastName Ruiz");
            // The existing account's address makes the server refuse with Account already exists.
            s.Do("type #User_Email ana@pellator.example");
            s.Do("type #User_Password pw1");
            s.Do("type #User_PasswordC pw1");
            s.Do("tap #ctl_Content");
            s.WaitFor("Account already exists");
            Assert.Contains("\"ana@pellator.example\" (marked)", s.Do("tap OK"));
            // Only the email is retyped; the test relies on the other fields keeping their values
            // after the popup.
            s.Do("type #User_Email " + email);
            s.Do("tap #ctl_Content");
            s.WaitFor("page: v_Main_Welcome");
            Assert.Contains("registered: " + email, AppSession.ApiOutput);
        }

        [Fact]
        public void J23_account_update_profile_change_password_and_delete_and_a_failed_delete_shows_an_error()
        {
            using var s = AtLoginQuick();
            // A fresh account is made because this test deletes it, which leaves the ana account
            // untouched for the other tests.
            string email = "acc" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@pellator.example";
            s.Do("tap #btnRegister");
            s.WaitFor("page: v_User_Register");
            s.Do("type #User_Name Carla");
            s.Do("type #User_LastName Soto");
            s.Do("type #User_Email " + email);
            s.Do("type #User_Password pw1");
            s.Do("type #User_PasswordC pw1");
            s.Do("tap #ctl_Content");
            s.WaitFor("page: v_Main_Welcome");
            OpenMenu(s);

            // profile update: the menu header opens v_User_Update
            s.Do("tap #User_Info_Panel");
            s.WaitFor("page: v_User_Update");
            s.Do("type #User_Name Carlota");
            s.Do("type #User_LastName Rojas");
            s.Do("type #User_DOB 31/12/1990");
            s.Do("tap #ctl_Content");
            s.WaitFor("Profile updated");
            s.Do("tap OK");
            s.Do("back");
            // #ctl_Menu_02 opens the account view. Waiting there for the new first name shows the
            // update was saved, not just left on the form.
            s.Do("tap #ctl_Menu_02");
            s.WaitFor("\"Carlota\"");
            Assert.Contains("\"Rojas\"", s.Screen);
            Assert.Contains("\"" + email + "\"", s.Screen);
            s.Do("back");

            // change password: a differing confirmation is marked and nothing is sent
            s.Do("tap #ctl_Menu_06");
            s.WaitFor("page: v_User_Password");
            s.Do("type #User_Password pw1");
            s.Do("type #User_PasswordN pw2");
            s.Do("type #User_PasswordC pw3");
            s.Do("tap #ctl_Content");
            // The masked confirmation "***" is flagged, and the next assert shows no popup, so the
            // mismatch stops on the page.
            Assert.Contains("\"***\" (marked)  #User_PasswordC", s.Do("wait 1"));
            Assert.DoesNotContain("popup:", s.Screen);
            s.Do("type #User_PasswordC pw2");
            s.Do("tap #ctl_Content");
            s.WaitFor("Password changed");
            s.Do("tap OK");

            // delete account: confirmation, message, login page; the account is gone
            s.Do("tap #ctl_Menu_02");
            s.WaitFor("page: v_User_Index");
            // On v_User_Index, #ctl_Content starts the deletion, and its confirmation alert is
            // accepted with ok.
            s.Do("tap #ctl_Content");
            s.WaitFor("alert: ");
            s.Do("ok");
            s.WaitFor("Account deleted");
            Assert.Contains("page: v_User_Login", s.Do("tap OK"));
            // Signing in with the latest password, pw2, now fails, which shows the account was
            // removed rather than only logged out.
            s.Do("type #User_Email " + email);
            s.Do("type #User_Password pw2");
            s.Do("tap #btnLogin");
            s.WaitFor("Login failed");

            // an account already removed elsewhere: the failed delete shows an error and leaves
            // no loading popup open
            string email2 = "del" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@pellator.example";
            // The register answer's JSON is searched for the numeric "Id" field; Groups[1] holds
            // the digits used in the delete URL below.
            string sId = Regex.Match(AppSession.CallApi(HttpMethod.Post, "user/register", ("Email", email2), ("Password", "pw1"), ("Name", "Dina")), "\"Id\":(\\d+)").Groups[1].Value;
            using var s2 = AtLoginQuick().SignIn(email2, "pw1");
            OpenMenu(s2);
            s2.Do("tap #ctl_Menu_02");
            s2.WaitFor("\"" + email2 + "\"");
            // The account is removed through the API while the app still shows it, so the app's
            // own delete request has to fail.
            AppSession.CallApi(HttpMethod.Delete, "user/" + sId);
            s2.Do("tap #ctl_Content");
            s2.WaitFor("alert: ");
            s2.Do("ok");
            s2.WaitFor("Something went wrong");
            // After the error, the app stays on the account page.
            Assert.Contains("page: v_User_Index", s2.Do("tap OK"));
        }
    }
}
