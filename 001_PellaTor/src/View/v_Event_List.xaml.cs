/*
 * Shows a paged list of events for the stored state within a date range, starting with the next
 * seven days. The constructor sets the state id, paging and dates, then loads page one. Each load
 * fetches one page from the API, adds an Item_Event row per result to List_Content, sets the
 * load-more control status and moves the page counter on. Picking a range in v_Calendar restarts
 * at page one, and the more button loads the next page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PellaTor.Class;
using PellaTor.Translation;
using PellaTor.Control;

namespace PellaTor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class v_Event_List : ContentPage
    {
        c_SystemConfiguration oSystem_Configuration = new c_SystemConfiguration();
        c_Function oFuntion = new c_Function();
        c_Event oEvent = new c_Event();
        c_Message oMessage = new c_Message();

        int pId_State;
        int pEvent_Page;
        List<c_Event> pEvent_List;

        DateTime pEvent_DateStart;
        DateTime pEvent_DateEnd;

        public v_Event_List()
        {
            InitializeComponent();
            Event_Configuration();
            Event_List();
        }

        void Event_Configuration()
        {
            // The state id comes from a locally stored configuration value and is parsed to an
            // int.
            pId_State = oFuntion.IntTryParse(oSystem_Configuration.Local_GetValue(c_SystemConfiguration.e_SystemConfiguration.Id_State));
            pEvent_Page = 1;
            pEvent_List = new List<c_Event>();
            pEvent_DateStart = DateTime.Now;
            pEvent_DateEnd = DateTime.Now.AddDays(7);
        }

        async void Event_List()
        {
            try
            {
                ctl_Item_Load_More.Status = "Loading";

                // Page 1 means a fresh query, so earlier results and rows are dropped; later pages
                // are appended below them.
                if (pEvent_Page == 1)
                {
                    pEvent_List.Clear();
                    List_Content.Children.Clear();
                }

                btn_Calendar.Title = pEvent_DateStart.ToString("dd MMM yyyy") + " - " + pEvent_DateEnd.ToString("dd MMM yyyy");

                // pEvent_List holds only this page's results, not everything loaded so far.
                pEvent_List = await oEvent.Api_List(
                    pId_State,
                    pEvent_DateStart,
                    pEvent_DateEnd,
                    pEvent_Page);

                for (int i = 0; i < pEvent_List.Count(); i++)
                {
                    Item_Event item_Event = new Item_Event();
                    item_Event.Id = pEvent_List[i].Id;
                    item_Event.Title = pEvent_List[i].Title;
                    item_Event.Date = pEvent_List[i].Date_Start;
                    item_Event.URL_Image = pEvent_List[i].Img_Large;
                    item_Event.Address = pEvent_List[i].Address;
                    item_Event.Time = pEvent_List[i].Time_Start;
                    List_Content.Children.Add(item_Event);
                }

                // An empty page disables load more, so no requests are made past the last page.
                if (pEvent_List.Count() > 0)
                {
                    ctl_Item_Load_More.Status = "Normal";
                }
                else
                {
                    ctl_Item_Load_More.Status = "Disabled";
                }

                // The page advances only after a successful fetch; after an error the load-more
                // control is re-enabled, so More retries the same page.
                pEvent_Page++;
            }
            catch (Exception ex)
            {
                ctl_Item_Load_More.Status = "Normal";
                await oMessage.Message_Error(ex);
            }
        }

        async void Calendar_Tapped(object sender, EventArgs e)
        {
            v_Calendar vCalendar = new v_Calendar();
            await Navigation.PushAsync(vCalendar);
            // Runs when the calendar page closes. Both dates must have a year after 1900 before
            // the range is applied; otherwise the current range and list stay as they are.
            vCalendar.Disappearing += (sender2, e2) => {
                if (vCalendar.Date_Start.Year > 1900)
                {
                    if (vCalendar.Date_End.Year > 1900)
                    {
                        pEvent_DateStart = vCalendar.Date_Start;
                        pEvent_DateEnd = vCalendar.Date_End;

                        // Resetting to page 1 makes Event_List clear the old range's rows before
                        // loading.
                        pEvent_Page = 1;
                        Event_List();
                    }
                }
            };
        }

        public async void Search_Tapped(object sender, EventArgs e)
        {
            v_Search vSearch = new v_Search(e_MapItem.EVENT);
            await Navigation.PushAsync(vSearch);
        }

        async void More_Tapped(object sender, EventArgs e)
        {
            // Uses the page number that the previous successful load already advanced.
            Event_List();
        }
    }
}
