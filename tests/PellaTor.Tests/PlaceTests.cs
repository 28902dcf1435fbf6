/*
 * Tests the site page for Sacsayhuamán (site 4) and what can be started from it, each from a fresh
 * session that OpenSiteFour walks to the site card. ItemOf turns a visible text into the number of
 * the list item drawn above it, so tap can reach unlabelled thumbnails. ApiPrinted polls the
 * static ApiOutput log, which every session writes to, for a line the server printed. Tests then
 * check the audio and video players, the gallery and 360 views, the sponsor page, downloads to
 * disk, route maps, the tour form and its validation, and directions.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace PellaTor.Tests
{
    /// <summary>
    /// J12-J16: the site page and what starts from it (offline download, routes, tour request,
    /// directions), run through the host against the API stand-in.
    /// </summary>
    public class PlaceTests
    {
        /// <summary>From Welcome: Start, leave the tutorial, audio guide off (its player would sound
        /// over the site's), Attractions, the Sacsayhuamán pin (site 4), its card.</summary>
        static void OpenSiteFour(AppSession s)
        {
            s.ToMap();
            s.Do("tap #btn_Radar");
            s.Category("#btn_Atractive", "Sacsayhuamán");
            // The pin is addressed by the value Pin returns for the name, not by a fixed number.
            s.Do("pin " + s.Pin("Sacsayhuamán"));
            s.Do("tap #ctl_Menu_Summary");
            // The page header shows before its content, so the wait for the quoted Routes label is
            // what ensures the card has loaded.
            s.WaitFor("page: v_Site");
            s.WaitFor("\"Routes\"");
        }

        /// <summary>The number of the item shown last before Text on the screen.</summary>
        static string ItemOf(string Screen, string Text)
            => Regex.Matches(Screen.Substring(0, Screen.IndexOf(Text)), @"^\s*\[(\d+)\]", RegexOptions.Multiline).Last().Groups[1].Value;

        /// <summary>
        /// Polls up to five times at half a second each, about 2.5 s in all, and returns whether
        /// Text appeared. It does not fail the test itself, so callers can assert either that a
        /// request reached the API or that none did.
        /// </summary>
        static bool ApiPrinted(AppSession s, string Text)
        {
            for (int i = 0; i < 5 && !AppSession.ApiOutput.Contains(Text); i++) s.Do("wait 0.5");
            return AppSession.ApiOutput.Contains(Text);
        }

        [Fact]
        public void J12_site_page_shows_the_site_plays_audio_and_video_opens_gallery_and_360_and_the_sponsor_donates()
        {
            using var s = AppSession.AsGuest();
            OpenSiteFour(s);
            // WaitFor returns the screen text, and it is kept as a snapshot. The item numbers that
            // ItemOf reads later come from this render.
            string page = s.WaitFor("gallery_41_thumb");
            Assert.Contains("\"Archaeological park\"", page);
            Assert.Contains("\"4.9\"", page);
            Assert.Contains("\"Safe\"", page);
            Assert.Contains("Zigzag walls of giant fitted stones", page);

            // Do returns the output of its command. The first tap on Audio starts the player and
            // the second stops it, so the button toggles.
            Assert.Contains("player: playing http://127.0.0.1", s.Do("tap Audio"));
            Assert.Contains("site_4_audio.mp3", s.Screen);
            Assert.Contains("player: stopped", s.Do("tap Audio"));

            // ItemOf cuts the screen at the first occurrence of Text and takes the last "[n]" at
            // the start of a line before it. For example, "[7] image" followed by
            // "gallery_41_thumb" gives 7. If Text is missing, Substring throws; if no numbered
            // line precedes it, Last throws.
            s.Do("tap " + ItemOf(page, "gallery_41_thumb"));
            // The carousel counts only the two photos, so the 360 items in the gallery are not
            // part of its 1/2 and 2/2.
            Assert.Contains("carousel 1/2", s.WaitFor("page: v_Gallery ==="));
            s.Do("back");
            s.Do("tap " + ItemOf(page, "gallery_42_thumb"));                // after two 360 items
            Assert.Contains("carousel 2/2", s.WaitFor("page: v_Gallery ==="));
            s.Do("back");
            s.Do("tap " + ItemOf(page, "pano_43_thumb"));
            // The 360 viewer gets its image through a query string whose URL parameter is
            // percent-encoded.
            Assert.Contains("?Type=1&Lang=1&URL=http%3A%2F%2F127.0.0.1%3A", s.WaitFor("page: v_Gallery_360"));
            Assert.Contains("pano_43_large.jpg", s.Screen);
            s.Do("back");

            Assert.Contains("site_4_video.mp4", s.Do("tap #ctl_Section_Video"));
            Assert.Contains("page: v_Player_Video", s.Screen);
            // Leaving the video page stops playback, which the back command's output reports.
            Assert.Contains("player: stopped", s.Do("back"));

            s.Do("back");
            s.Do("tap #frm_Button");
            s.WaitFor("Our sponsor's lounge");
            // Donate opens the external browser rather than an in-app page, so the output line
            // starts with "browser:".
            Assert.Contains("browser: https://sponsor.example/donaciones/", s.Do("tap Donate"));
        }

        [Fact]
        public void J13_download_saves_the_site_and_Downloads_lists_opens_and_deletes_it()
        {
            // Downloading needs a signed-in user, so this test signs in instead of starting as a
            // guest.
            using var s = AppSession.AtLogin().SignIn();
            OpenSiteFour(s);

            s.Do("tap Download");
            // A download of the whole site gets up to 40 seconds.
            s.WaitFor("Download complete", 40);
            // Single requires exactly one folder for site 4 anywhere under the session home. Saved
            // files are named by media type plus the source file name.
            string folder = Directory.GetDirectories(s.Home, "SITE_00000004", SearchOption.AllDirectories).Single();
            Assert.True(File.Exists(Path.Combine(folder, "VIDEO_site_4_video.mp4")));
            Assert.True(File.Exists(Path.Combine(folder, "AUDIO_highlight_101_audio.mp3")));
            s.Do("tap OK");
            s.Do("back");

            s.Do("tap #btn_Menu");
            s.Do("tap Downloads");
            Assert.Contains("SITE_00000004/IMAGE_site_4_large.jpg", s.WaitFor("page: v_Main_Download"));
            s.Do("tap Sacsayhuamán");
            s.WaitFor("page: v_Site");
            s.Do("back");
            // Eliminar removes the download. Reopening Downloads from the menu confirms the list
            // is then empty.
            s.Do("tap Eliminar");
            s.Do("tap #btn_Menu");
            s.Do("tap Downloads");
            Assert.Contains("No downloads", s.WaitFor("page: v_Main_Download"));
        }

        [Fact]
        public void J14_routes_list_their_map_and_a_highlight_opens_its_360_view()
        {
            using var s = AppSession.AsGuest();
            OpenSiteFour(s);
            s.Do("tap Routes");
            string list = s.WaitFor("page: v_Site_Route_List");
            Assert.Contains("\"Rodadero and Inca Throne\"", list);
            Assert.Contains("\"01:30 Hrs.\"", list);
            Assert.Contains("\"Easy\"", list);

            s.Do("tap Walls and terraces");
            // The route map draws the route as one line of points and its highlights as numbered
            // pins. "pin 2" returns that pin's callout text.
            string map = s.WaitFor("line 1: 7 points");
            Assert.Contains("pin 3: Sallaqmarka", map);
            Assert.Contains("\"Muyuqmarka\"", s.Do("pin 2"));
            s.Do("tap #ctl_Summary_Route");
            // The route summary button opens the 360 view for the selected highlight, addressed by
            // Id instead of by URL.
            Assert.Contains("?Type=2&Lang=1&Id=102", s.WaitFor("page: v_Gallery_360"));
        }

        [Fact]
        public void J15_tour_request_is_sent_and_confirmed()
        {
            using var s = AppSession.AsGuest();
            OpenSiteFour(s);
            s.Do("tap Quiero un tour");
            s.WaitFor("page: v_Site_Tour_Form");
            s.Do("type #ctl_Visitor_Name Tess Tour");
            s.Do("type #ctl_Visitor_Email tess@pellator.example");
            // The adult count is left at its default of 1, which the logged request below reports
            // as "1 adults".
            s.Do("type #ctl_Visitor_Child 2");
            s.Do("tap Enviar");
            s.WaitFor("Request sent");
            // Passing ApiOutput as the message prints the whole log if the request line never
            // appears.
            Assert.True(ApiPrinted(s, "for site 4 (Sacsayhuamán) by Tess Tour <tess@pellator.example>"), AppSession.ApiOutput);
            // The request date is matched only by its shape, since it changes from run to run.
            Assert.Matches(@"by Tess Tour <tess@pellator\.example> on \d\d/\d\d/\d{4}: 1 adults, 2 children", AppSession.ApiOutput);
        }

        [Fact]
        public void J15_malformed_email_or_zero_adults_is_marked_and_nothing_is_sent()
        {
            using var s = AppSession.AsGuest();
            OpenSiteFour(s);
            s.Do("tap Quiero un tour");
            s.WaitFor("page: v_Site_Tour_Form");
            s.Do("type #ctl_Visitor_Name Mark Error");
            s.Do("type #ctl_Visitor_Email mark@pellator");
            // Invalid fields are drawn with "(marked)". Only the email without a dot after the @
            // is marked, while the default adult count of 1 is not.
            string form = s.Do("tap Enviar");
            Assert.Matches("\"mark@pellator\" \\(marked\\)", form);
            Assert.DoesNotMatch("\"1\" \\(marked\\)", form);

            s.Do("type #ctl_Visitor_Email mark@pellator.example");
            s.Do("type #ctl_Visitor_Adult 0");
            // After the fix, only the zero adult count is marked. With no popup shown, the form
            // was not submitted.
            form = s.Do("tap Enviar");
            Assert.Matches("\"0\" \\(marked\\)  #ctl_Visitor_Adult", form);
            Assert.DoesNotMatch("\"mark@pellator.example\" \\(marked\\)", form);
            Assert.DoesNotContain("popup", form);
            // ApiPrinted returns false only after its full wait, so a late request would still be
            // caught here.
            Assert.False(ApiPrinted(s, "by Mark Error"));
        }

        [Fact]
        public void J16_directions_from_the_fix_walk_and_drive()
        {
            using var s = AppSession.AsGuest();
            OpenSiteFour(s);
            s.Do("tap Directions");
            // Walking is the default mode, so its time and distance show without choosing
            // anything.
            string walk = s.WaitFor("Head northwest");
            Assert.Contains("map (1 pins, at -13.5167, -71.9781)", walk);
            Assert.Contains("line 1: ", walk);
            Assert.Contains("\"11 mins\"", walk);
            Assert.Contains("\"951 m\"", walk);

            // Switching to driving redraws the route in place. The walking time must be gone and a
            // line drawn again.
            string drive = s.Do("tap #btn_Drive");
            Assert.Contains("\"2 mins\"", drive);
            Assert.DoesNotContain("\"11 mins\"", drive);
            Assert.Contains("line 1: ", drive);
        }
    }
}
