/*
 * Shows one event: the constructor starts Event_Load, which loads the event by id through c_Event
 * and copies its fields into the page's section controls. ScrollPosition passes the scroll offset
 * to the title control.
 */
using System;
using System.Threading.Tasks;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace PellaTor.View
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class v_Event : ContentPage
	{
		Class.c_Function oFunction = new Class.c_Function();
		Class.c_Message oMessage = new Class.c_Message();
        Class.c_Event oEvent = new Class.c_Event();
		public v_Event (int Id_Event)
		{
			InitializeComponent ();
            // Event_Load is not awaited, so the constructor returns and the page can appear before
            // its sections are filled.
            Event_Load(Id_Event);
		}


        void ScrollPosition(object sender, ScrolledEventArgs e)
        {
            ctl_Navigation_Title.Scroll = e.ScrollY;

            // A negative offset snaps the view back to the top without animation.
            if (e.ScrollY < 0)
            {
                Content_Scroll.ScrollToAsync(0, 0, false);
            }
        }

        private async Task Event_Load(int pId_Event)
        {
            try
            {
                // The id is set before Api_Index, which is awaited before any event property is
                // read.
                oEvent.Id = pId_Event;
                await oEvent.Api_Index();

                ctl_Navigation_Title.Title = oEvent.Title;

                ctl_Section_Video.URL_Image = oEvent.Img_Large;
                ctl_Section_Video.URL_Video = "";

                ctl_Section_Title.Title = oEvent.Title;
                ctl_Section_Title.Subtitle =oEvent.Type_Title;
                ctl_Section_Title.Score = 0;

                ctl_Section_Date.Date = oEvent.Date_Start;
                // The time is shown in 24-hour form, for example 14:05.
                ctl_Section_Date.Time = oEvent.Time_Start.ToString("HH:mm");
                ctl_Section_Date.Address = oEvent.Address;

                ctl_Section_Description.Text = oEvent.Description;

                ctl_Section_Gallery.Gallery = oEvent.Gallery;

                ctl_Section_Map.Title = oEvent.Title;
                ctl_Section_Map.Subtitle = oEvent.Type_Title;
                ctl_Section_Map.Lat = oEvent.LAT;
                ctl_Section_Map.Lon = oEvent.LON;
            }
            catch (Exception ex)
            {
                // Any failure while loading or filling the sections goes to oMessage instead of
                // escaping the page.
                await oMessage.Message_Error(ex);
            }
        }
    }
}
