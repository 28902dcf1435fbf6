/*
 * Builds a detail page for one site, filling its sections from a locally stored map item when one
 * exists and otherwise from the site's API record. The constructor stores the id and then starts
 * the site load and the route lookup without awaiting them, so the page fills in as each one
 * finishes. The audio and download buttons rely on the site object, the audio URL and the play
 * flag that loading sets up. The route button hands on the list that the lookup found.
 */
using PellaTor.Class;
using PellaTor.Control;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using System.Linq;
using MediaManager;

namespace PellaTor.View
{

    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class v_Site : ContentPage
    {

        c_Function oFunction = new c_Function();
        c_Message oMessage = new c_Message();
        c_Site oSite = new c_Site();
        c_Route oRoute = new c_Route();

        c_Map oMap = new c_Map();

        /// <summary>
        /// Set once in Configuration; the site load and the route lookup both read it.
        /// </summary>
        int pId_Site;
        /// <summary>
        /// Filled by Site_Load from whichever source supplied the site; Site_Audio plays it.
        /// </summary>
        string pSite_Audio_URL;
        /// <summary>
        /// True while this page believes it started playback; Site_Audio flips it on each
        /// successful tap.
        /// </summary>
        bool pSite_Audio_Play;

        /// <summary>
        /// Starts empty and is replaced by Route_List; Route_Tapped passes whatever list is held at
        /// tap time.
        /// </summary>
        List<c_Route> pRoute_List;

        public v_Site(int Id_Site)
        {
            InitializeComponent();

            // Configuration has to run first because Site_Load and Route_List both read pId_Site.
            Configuration(Id_Site);
            Site_Load();
            Route_List();
        }

        /// <summary>
        /// Passes the vertical offset to the navigation title, and snaps back to the top without
        /// animation when an overscroll makes the offset negative.
        /// </summary>
        private void ScrollPosition(Object sender, ScrolledEventArgs e)
        {
            ctl_Navigation_Title.Scroll = e.ScrollY;

            if (e.ScrollY < 0)
            {
                Content_Scroll.ScrollToAsync(0, 0, false);
            }
        }

        private void Configuration(int Id_Site)
        {
            pId_Site = Id_Site;

            pSite_Audio_URL = "";
            pSite_Audio_Play = false;

            pRoute_List = new List<c_Route>();

        }

        /// <summary>
        /// With a local item, most fields come from it and the API is still called, but only for
        /// the video and gallery. Without one, every field, including the booking id, comes from
        /// the API record.
        /// </summary>
        private async Task Site_Load()
        {
            try
            {

                c_MapItem oItem = oMap.Local_GetMapItem_Site(pId_Site);

                // Id 250 hides the title and booking sections and shows the sponsor logo, the
                // donate button and the separators; any other id shows the reverse set. These
                // flags are set before any data is read, so they apply even if loading fails.
                if (pId_Site == 250)
                {
                    ctl_Section_Title.IsVisible = false;
                    ctl_Sponsor_Logo.IsVisible = true;
                    ctl_Sponsor_Separator.IsVisible = true;
                    ctl_Section_Booking.IsVisible = false;
                    ctl_Button_Donate.IsVisible = true;
                    ctl_Separator.IsVisible = true;

                }
                else
                {
                    ctl_Section_Title.IsVisible = true;
                    ctl_Sponsor_Logo.IsVisible = false;
                    ctl_Sponsor_Separator.IsVisible = false;
                    ctl_Section_Booking.IsVisible = true;
                    ctl_Button_Donate.IsVisible = false;
                    ctl_Separator.IsVisible = false;

                }

                if (oItem != null)
                {

                    ctl_Navigation_Title.Title = oItem.Title;

                    ctl_Section_Video.URL_Image = oItem.Img_Large;
                    ctl_Section_Video.Title = oItem.Title;

                    ctl_Section_Title.Title = oItem.Title;
                    ctl_Section_Title.Subtitle = oItem.Category_Title;
                    ctl_Section_Title.Score = oItem.Score;

                    pSite_Audio_URL = oItem.Audio_Url;

                    ctl_Button_Danger_Danger.Danger = oItem.Danger;

                    ctl_Section_Description.Text = oItem.Description;

                    ctl_Section_Map.Lat = oItem.LAT;
                    ctl_Section_Map.Lon = oItem.LON;
                    ctl_Section_Map.Title = oItem.Title;
                    ctl_Section_Map.Subtitle = oItem.Category_Title;

                    ctl_Section_Booking.Site_Id =  oItem.Id;
                    ctl_Section_Booking.Site_Name = oItem.Title;
                    ctl_Section_Booking.Site_Type = oItem.Type_Title;
                    ctl_Section_Booking.Site_Category = oItem.Category_Title;


                    oSite.Id = pId_Site;
                    await oSite.Api_Index();

                    // The video and gallery are copied only when the API returned a non-empty
                    // title. For example, if a local item exists but the API title is empty, the
                    // page keeps the local data and has no video or gallery.
                    if ((oSite.Title != "") && (oSite.Title != null))
                    {
                        ctl_Section_Video.URL_Video = oSite.Video_URL;
                        ctl_Section_Gallery.Gallery = oSite.Gallery;
                    }
                }
                else
                {
                     oSite.Id = pId_Site;
                    await oSite.Api_Index();

                    ctl_Navigation_Title.Title = oSite.Title;

                    ctl_Section_Video.Title = oSite.Title;
                    ctl_Section_Video.URL_Image = oSite.Img_Large;
                    ctl_Section_Video.URL_Video = oSite.Video_URL;

                    ctl_Section_Title.Title = oSite.Title;
                    ctl_Section_Title.Subtitle = oSite.Category_Title;
                    ctl_Section_Title.Score = oSite.Score;

                    pSite_Audio_URL = oSite.Audio_URL;

                    ctl_Button_Danger_Danger.Danger = oSite.Danger;

                    ctl_Section_Description.Text = oSite.Description;

                    ctl_Section_Gallery.Gallery = oSite.Gallery;

                    ctl_Section_Map.Lat = oSite.LAT;
                    ctl_Section_Map.Lon = oSite.LON;
                    ctl_Section_Map.Title = oSite.Title;
                    ctl_Section_Map.Subtitle = oSite.Category_Title;

                    ctl_Section_Booking.Site_Id = oSite.Id;
                    ctl_Section_Booking.Site_Name = oSite.Title;
                    ctl_Section_Booking.Site_Type = oSite.Type_Title;
                    ctl_Section_Booking.Site_Category = oSite.Category_Title;

                }


            }
            catch (Exception ex)
            {
                // Errors from either source are shown through the message helper. Fields assigned
                // before the failure stay on screen.
                await oMessage.Message_Error(ex);
            }
        }

        /// <summary>
        /// Works as a toggle. Starting playback first stops anything the shared player is playing,
        /// then plays the stored URL if it is not null. The icon, the Active status and the flag
        /// are set even when the URL is null. On an exception only the status is reset, so the flag
        /// and icon stay as they were and the next tap retries the same branch.
        /// </summary>
        private async void Site_Audio()
        {

            try
            {
                ctl_Button_Action_Audio.Status = "Loading";

                if (pSite_Audio_Play == false)
                {
                    if (CrossMediaManager.Current.State == MediaManager.Player.MediaPlayerState.Playing)
                    {
                        await CrossMediaManager.Current.Stop();
                    }

                    if (pSite_Audio_URL != null) 
                    { 
                        await CrossMediaManager.Current.Play(pSite_Audio_URL);
                    }

                    ctl_Button_Action_Audio.Icon = "\uE888";
                    ctl_Button_Action_Audio.Status = "Active";
                    pSite_Audio_Play = true;
                }
                else
                {
                    // A second tap stops the shared player whatever it is playing.
                    await CrossMediaManager.Current.Stop();

                    ctl_Button_Action_Audio.Icon = "\uE885";
                    ctl_Button_Action_Audio.Status = "Normal";
                    pSite_Audio_Play = false;
                }
            }
            catch (Exception)
            {
                ctl_Button_Action_Audio.Status = "Normal";
            }

        }

        /// <summary>
        /// The button shows Loading only while the site download is awaited, and returns to Normal
        /// whether it succeeds or fails.
        /// </summary>
        private async void Site_Download()
        {
            try
            {

                ctl_Button_Action_Download.Status = "Loading";
                await oSite.DownloadSite();
                ctl_Button_Action_Download.Status = "Normal";

            }
            catch (Exception)
            {
                ctl_Button_Action_Download.Status = "Normal";
            }
        }

        /// <summary>
        /// Reads the local routes first and asks the API only when there are none. The route
        /// control is made visible only when at least one route is found; otherwise it keeps its
        /// XAML visibility.
        /// </summary>
        private async void Route_List()
        {

            oRoute.Id_Site = pId_Site;
            pRoute_List = oRoute.Local_List();

            if(pRoute_List.Count() == 0)
            {
                pRoute_List = await oRoute.Api_List();
            }

            if(pRoute_List.Count() > 0)
            {
                ctl_Route.IsVisible  = true;
            }
        
        }

        public async void Review_Tapped(System.Object sender, System.EventArgs e)
        {
        }

        public async void Add_Tapped(System.Object sender, System.EventArgs e)
        {
        }

        public async void Audio_Tapped(System.Object sender, System.EventArgs e)
        {
            // Not awaited; Site_Audio handles its own exceptions.
            Site_Audio();
      }

        public async void Download_Tapped(System.Object sender, System.EventArgs e)
        {
            Site_Download();
        }

        public async void Donate_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Any failure to open the browser is ignored.
                await Browser.OpenAsync("https://sponsor.example/donaciones/");
            }
            catch (Exception)
            {

            }
        }

        public async void Route_Tapped(System.Object sender, System.EventArgs e)
        {

            // The list page receives the same list instance this page holds.
            await Navigation.PushAsync(new v_Site_Route_List(pRoute_List));
      
      }

    }
}
