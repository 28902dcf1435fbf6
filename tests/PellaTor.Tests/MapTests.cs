using Xunit;

namespace PellaTor.Tests
{
    /// <summary>
    /// The map jobs (J7 map, J8 my location, J9 audio guide, J11 tutorial), run from Welcome's
    /// Start as a guest with the API stand-in's seed.
    /// </summary>
    public class MapTests
    {
        /// <summary>Welcome → Start → the tutorial (first open) → back: the map with attractions.</summary>
        static AppSession AtMap() => AppSession.AsGuest().ToMap().Category("#btn_Atractive", "Sacsayhuamán");

        [Fact]
        public void J7_Hotel_pins_open_the_hotel_and_a_locked_attraction_opens_the_purchase_page()
        {
            using var s = AtMap();
            s.Category("#btn_Hotel", "Hotel Plaza Real");
            s.Do("pin " + s.Pin("Hotel Plaza Real"));
            Assert.Contains("\"Boutique hotel\"", s.Screen);           // the summary card
            s.Do("tap #ctl_Menu_Summary");
            s.WaitFor("v_Commerce_Hotel");

            s.Do("back");
            s.Category("#btn_Atractive", "Q'enqo");
            s.Do("pin " + s.Pin("Q'enqo"));                            // attraction 5, locked
            Assert.Contains("\"Archaeological park\"", s.Screen);
            s.Do("tap #ctl_Menu_Summary");
            s.WaitFor("v_Purchase");
            Assert.Matches(@"web http://\S+/payment/\?Type=2&Lang=1&User=1&Id=1&Token=\S+", s.Screen);
        }

        [Fact]
        public void J8_Location_moves_the_camera_to_the_fix_and_GPS_off_shows_the_message()
        {
            using var s = AtMap();
            s.Do("tap #btn_Radar");                                     // the radar too warns when GPS is off
            s.Do("gps -13.515 -71.977");
            s.Do("tap #btn_Location");
            s.WaitFor("at -13.515, -71.977)");

            s.Do("gps off");
            s.Do("tap #btn_Location");
            s.WaitFor("Location unavailable");
        }

        [Fact]
        public void J9_Radar_plays_the_nearest_audio_stops_and_keeps_the_choice_on_one_database_connection()
        {
            using var s = AtMap();                                      // the radar is on from the configuration
            s.Category("#btn_Site", "Portal de Panes");
            s.Do("tap #btn_Radar");                                     // off
            s.Do("tap #btn_Radar");                                     // on
            s.WaitFor("player: playing http://", 10);
            Assert.Contains("/media/site_14_audio.mp3", s.Screen);     // the nearest site with audio
            Assert.Equal(1, s.DatabaseHandles());                       // the radar's polls share it
            s.Do("tap #btn_Radar");
            Assert.Contains("player: stopped", s.Screen);
            s.Dispose();

            using var s2 = new AppSession(s.Home);                      // preference 2 now "false"
            s2.WaitFor("v_Main_Welcome");
            string sLines = s2.Do("tap Start") + s2.WaitFor("v_Main_Tutorial") + s2.Do("back") + s2.Do("wait 4");
            Assert.DoesNotContain("player: playing", sLines);
        }

        [Fact]
        public void J11_Tutorial_unticked_is_skipped_next_time_and_opens_from_the_menu()
        {
            using var s = AppSession.AsGuest();
            s.Do("tap Start");
            s.WaitFor("carousel 1/7");
            s.Do("tap #chk_Tutorial_Show");
            s.Dispose();

            using var s2 = new AppSession(s.Home);
            s2.WaitFor("v_Main_Welcome");
            s2.Do("tap Start");
            s2.Do("wait 3");
            Assert.Contains("=== page: v_App_Main_Map", s2.Screen);
            s2.Do("tap #btn_Menu");
            s2.Do("tap Tutorial");
            s2.WaitFor("v_Main_Tutorial");
            Assert.Contains("checkbox [ ]", s2.Screen);
        }
    }
}
