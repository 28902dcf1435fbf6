/*
 * Runs the list, detail and search pages as a guest would, by sending text commands ("tap",
 * "type", "back", "wait") to an AppSession and checking the screen text it renders. Each test owns
 * its own session, opened on the map and disposed by its using declaration, so nothing carries
 * over between tests. Most steps follow one pattern: act, WaitFor a text that only appears once
 * the async load has finished, then assert on s.Screen. Asserting before that wait could read a
 * half-drawn page.
 */
using System;
using System.Globalization;
using Xunit;

namespace PellaTor.Tests
{
    /// <summary>
    /// The list jobs (J17-J21), run as a user from the map: site list and search, commerce list
    /// and search, restaurant and dishes, hotel and rooms, events.
    /// </summary>
    public class ListTests
    {
        /// <summary>The guest's map, past the first-time tutorial.</summary>
        static AppSession AtMap() => AppSession.AsGuest().ToMap();

        /// <summary>Waits (in steps of one second) until the screen no longer shows Text.</summary>
        static void WaitGone(AppSession s, string Text, int Seconds = 10)
        {
            // The loop stops as soon as Text is gone, so a quick screen costs no waiting.
            // Otherwise it sends at most Seconds "wait 1" commands, e.g. ten with the default.
            for (int i = 0; i < Seconds && s.Screen.Contains(Text); i++) s.Do("wait 1");
            // This check fails the test if Text is still shown after the last wait. With Seconds 0
            // it checks the screen at once.
            Assert.DoesNotContain(Text, s.Screen);
        }

        [Fact]
        public void J17_SiteList_LoadMore_Card_And_Search()
        {
            using var s = AtMap();
            s.Category("#btn_Site", "Portal de Panes");
            s.Do("tap #btn_More");
            // The first page loads asynchronously, so the absence checks below are only meaningful
            // after this wait.
            s.WaitFor("Hatun Rumiyoq Street");
            Assert.Contains("=== page: v_Site_List", s.Screen);
            Assert.DoesNotContain("Plaza de Armas", s.Screen);      // sites, not attractions
            Assert.DoesNotContain("Inka Museum", s.Screen);         // page size 5
            // Load more fetches the next page. The check that Hatun Rumiyoq Street is still there
            // shows the new page is added to the list rather than replacing it.
            s.Do("tap #ctl_Item_Load_More");
            s.WaitFor("Inka Museum");
            Assert.Contains("Hatun Rumiyoq Street", s.Screen);      // page 2 is appended

            // A list row is tapped by its visible text. After back, the wait makes sure the list
            // page is showing again before its search button is tapped.
            s.Do("tap Inka Museum");
            s.WaitFor("Pottery, textiles and mummies");
            Assert.Contains("=== page: v_Site", s.Screen);
            s.Do("back");
            s.WaitFor("=== page: v_Site_List");

            s.Do("tap #Btn_Action");
            s.WaitFor("=== page: v_Search");
            // The wait is for text inside the search results, so the tap that follows finds a
            // rendered row instead of an empty result list.
            s.Do("type #ctl_Entry Blas");
            s.WaitFor("Neighbourhood");
            s.Do("tap San Blas");
            s.WaitFor("Steep lanes of artisans");
            Assert.Contains("=== page: v_Site", s.Screen);
        }

        [Fact]
        public void J18_CommerceList_Chips_LoadMore_And_Search()
        {
            using var s = AtMap();
            s.Category("#btn_Restaurant", "Café Qosqo");
            s.Do("tap #btn_More");
            s.WaitFor("Kusikuy Kitchen");
            Assert.Contains("=== page: v_Commerce_List", s.Screen);
            // Icon_All and the category 3 thumbnail only appear if the chip row above the list was
            // drawn.
            Assert.Contains("Icon_All", s.Screen);                  // the category chips
            Assert.Contains("category_3_thumb", s.Screen);
            s.Do("tap #ctl_Item_Load_More");
            s.WaitFor("Quinua y Sal");
            Assert.Contains("Chicha Andina", s.Screen);

            // Tapping a chip refilters the list in place. So the test waits for a restaurant
            // outside that category to vanish before asserting, and it keeps fusion entries from
            // both loaded pages.
            s.Do("tap Andean fusion");                              // the chip
            WaitGone(s, "Picantería Doña Rosa");
            Assert.Contains("Chicha Andina", s.Screen);
            Assert.Contains("Quinua y Sal", s.Screen);
            Assert.DoesNotContain("Tupac Grill", s.Screen);

            s.Do("tap #Btn_Action");
            s.WaitFor("=== page: v_Search");
            // The query matches more than one café. The test waits for one of them to render, then
            // opens another from the same results.
            s.Do("type #ctl_Entry Café");
            s.WaitFor("Café San Blas");
            s.Do("tap Café Qosqo");
            s.WaitFor("Local coffee, cakes");
            Assert.Contains("=== page: v_Commerce_Restaurant", s.Screen);
        }

        [Fact]
        public void J19_Restaurant_Gallery_Menus_And_Dishes()
        {
            using var s = AtMap();
            s.Category("#btn_Restaurant", "Café Qosqo");
            s.Do("tap #btn_More");
            s.WaitFor("Chicha Andina");
            s.Do("tap Chicha Andina");
            // The menu sections and the gallery fill in separately, so each is waited for on its
            // own before the page is checked.
            s.WaitFor("Main courses");
            s.WaitFor("gallery_4012_thumb");                        // both gallery items
            Assert.Contains("=== page: v_Commerce_Restaurant", s.Screen);
            Assert.Contains("Starters", s.Screen);
            Assert.Contains("Drinks", s.Screen);

            // Tapping a menu section opens a dish list limited to that section. That is why a main
            // course and its price show while a starter does not.
            s.Do("tap Main courses");
            s.WaitFor("Lomo saltado");
            Assert.Contains("=== page: v_Commerce_Restaurant_Dish_List", s.Screen);
            Assert.Contains("38.00", s.Screen);
            Assert.Contains("Grilled alpaca", s.Screen);
            Assert.DoesNotContain("Causa limeña", s.Screen);        // a starter
        }

        [Fact]
        public void J20_Hotel_Gallery_And_Rooms()
        {
            using var s = AtMap();
            s.Category("#btn_Hotel", "Hotel Plaza Real");
            s.Do("tap #btn_More");
            s.WaitFor("Hotel Inti Wasi");
            s.Do("tap Hotel Inti Wasi");
            // The room list and the gallery load separately. Both waits must pass before the room
            // details are asserted.
            s.WaitFor("Andean suite");
            s.WaitFor("gallery_5012_thumb");
            Assert.Contains("=== page: v_Commerce_Hotel", s.Screen);
            Assert.Contains("Suite - King", s.Screen);
            Assert.Contains("350.00", s.Screen);
            Assert.Contains("per night", s.Screen);
            Assert.Contains("Standard double", s.Screen);
            Assert.DoesNotContain("Courtyard double", s.Screen);    // another hotel's room
        }

        [Fact]
        public void J21_Events_LoadMore_Calendar_Event_And_Search()
        {
            using var s = AtMap();
            // Events have no category step: the button opens the event list directly, which starts
            // with upcoming events only.
            s.Do("tap #btn_Event");
            s.WaitFor("Pisco tasting evening");
            Assert.Contains("=== page: v_Event_List", s.Screen);
            Assert.Contains("19:30", s.Screen);                     // Andean music night, 24-hour clock
            Assert.DoesNotContain("Folk dance show", s.Screen);     // page size 5
            Assert.DoesNotContain("Guitar recital", s.Screen);      // three days ago
            s.Do("tap #ctl_Item_Load_More");
            // Even after load more, an event beyond the default window stays out. Paging extends
            // the list within the window and does not widen it.
            s.WaitFor("Sunrise yoga at Cristo Blanco");
            Assert.DoesNotContain("Cusco 10K run", s.Screen);       // past the next 7 days

            s.Do("tap #btn_Calendar");
            s.WaitFor("=== page: v_Calendar");
            // The range runs from 8 to 12 days after today, just past the default seven-day
            // window. So the selection shows events the first list excluded and drops nearer ones.
            // Invariant culture keeps the typed dates in yyyy-MM-dd whatever the test machine's
            // culture.
            string from = DateTime.Today.AddDays(8).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            string to = DateTime.Today.AddDays(12).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            // Both dates go into the one calendar control, separated by a space, and Select
            // applies them.
            s.Do($"type #ctl_Calendar {from} {to}");
            s.Do("tap Select");
            s.WaitFor("Cusco food festival");
            Assert.Contains("=== page: v_Event_List", s.Screen);
            Assert.Contains("Cusco 10K run", s.Screen);
            Assert.DoesNotContain("Pisco tasting evening", s.Screen);

            s.Do("tap Cusco 10K run");
            // The trailing " ===" keeps this from matching the "v_Event_List" header, so the wait
            // only ends on the event page itself.
            s.WaitFor("=== page: v_Event ===");
            // The start time is drawn after the page header, so the time needs its own wait.
            s.WaitFor("07:00");
            Assert.Contains("Plaza de Armas", s.Screen);
            s.Do("back");
            s.WaitFor("=== page: v_Event_List");

            s.Do("tap #Btn_Action");
            s.WaitFor("=== page: v_Search");
            s.Do("type #ctl_Entry jazz");
            s.WaitFor("Live jazz at Plaza Regocijo");
            s.Do("tap Live jazz at Plaza Regocijo");
            s.WaitFor("Open-air jazz quartet");
            Assert.Contains("=== page: v_Event ===", s.Screen);
            Assert.Contains("20:30", s.Screen);
        }
    }
}
