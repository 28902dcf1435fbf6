/*
 * Shows a paged list of attraction or site cards for the state stored in local configuration. The
 * constructor sets the state, type and page counter, then loads page one, and each load-more tap
 * calls Site_List again to fetch and append the next page. pSite_Page is the shared cursor: it
 * advances only after a successful fetch, while the load-more control's status shows loading, more
 * available, or no more results.
 */
using PellaTor.Class;
using PellaTor.Control;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class v_Site_List : ContentPage
    {
        /// <summary>
        /// State id read once from local configuration and passed to every fetch.
        /// </summary>
        private int pId_State;
        /// <summary>
        /// Next page to request, starting at 1; a request for page 1 clears the existing cards
        /// first.
        /// </summary>
        private int pSite_Page;
        private e_MapItem pSite_Type;
        /// <summary>
        /// Holds only the most recently fetched page, since each fetch replaces the whole list.
        /// </summary>
        private List<c_Site> pSite_List;

        private c_SystemConfiguration oSystem_Configuration = new c_SystemConfiguration();
        private c_Function oFuntion = new c_Function();
        private c_Message oMessage = new c_Message();
        private c_Site oSite = new c_Site();

        public v_Site_List(e_MapItem Site_Type)
        {
            InitializeComponent();

            Site_Configuration(Site_Type);
            Site_List();
        }

        private void Site_Configuration(e_MapItem Site_Type)
        {
            pId_State = oFuntion.IntTryParse(oSystem_Configuration.Local_GetValue(c_SystemConfiguration.e_SystemConfiguration.Id_State));
            pSite_Page = 1;
            pSite_Type = Site_Type;

            pSite_List = new List<c_Site>();

            // Types other than ATTRACTION and SITE leave the title unchanged.
            switch (pSite_Type)
            {
                case e_MapItem.ATTRACTION: ctl_Navigation_title.Title = oFuntion.GetTranslation("Label_Attraction"); break;
                case e_MapItem.SITE:       ctl_Navigation_title.Title = oFuntion.GetTranslation("Label_Site"); break;
            }
        }

        private async void Site_List()
        {
            try
            {
                ctl_Item_Load_More.Status = "Loading";

                // Clearing happens only on page 1, so later pages are appended below the earlier
                // cards.
                if (pSite_Page == 1)
                {
                    pSite_List.Clear();
                    List_Content.Children.Clear();
                }

                oSite.Type              = oFuntion.MapItemTypeApiTranslate(pSite_Type);
                pSite_List              = await oSite.Api_Finder(this.pSite_Page, pId_State);
                
                for (var iIndex = 0; iIndex < pSite_List.Count(); iIndex++)
                {
                    Item_Site oItem_Site = new Item_Site();
                    oItem_Site.Id        = pSite_List[iIndex].Id;
                    oItem_Site.Title     = pSite_List[iIndex].Title;
                    oItem_Site.Subtitle  = pSite_List[iIndex].Category_Title;
                    oItem_Site.URL_Image = pSite_List[iIndex].Img_Large;
                    oItem_Site.Score     = pSite_List[iIndex].Score;
                    oItem_Site.Lock      = pSite_List[iIndex].Lock;
                    oItem_Site.Local     = false;

                    List_Content.Children.Add(oItem_Site);
                }

                // An empty page marks the end: if page 3 returns no sites, load-more is disabled
                // while pSite_Page still moves on to 4.
                if (pSite_List.Count() > 0) { ctl_Item_Load_More.Status = "Normal";     }
                else                        { ctl_Item_Load_More.Status = "Disabled";   }

                pSite_Page ++;
            }
            catch (Exception ex)
            {
                // The page counter is not advanced on failure, so the next tap retries the same
                // page.
                ctl_Item_Load_More.Status = "Normal";
                await oMessage.Message_Error(ex);
            }
        }

        public async void Search_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new v_Search(e_MapItem.SITE));
        }

        public async void More_Tapped(object sender, EventArgs e)
        {
            // Not awaited; Site_List is async void and handles its own errors.
            Site_List();
        }
    }
}
