/*
 * Search page that, as the user types, queries a site, commerce or event search API chosen by the
 * map item type given to the constructor, and rebuilds the result list on screen. The constructor
 * runs Configuration before any search, storing the state id, the type and an empty list. Each
 * text change hands Search to oFunction.MethodLockedSync with 500 and the shared token source, and
 * Search then replaces pSearch_List and redraws List_Content from it.
 */
using PellaTor.Class;
using PellaTor.Control;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class v_Search : ContentPage
    {
        private int pId_State;
        private e_MapItem pCurrent_Type;
        private List<c_Search> pSearch_List;

        c_SystemConfiguration oSystem_Configuration = new c_SystemConfiguration();
        c_Function oFunction = new c_Function();
        c_Site oSite = new c_Site();
        c_Commerce oCommerce = new c_Commerce();
        c_Event oEvent = new c_Event();
        c_Message oMessage = new c_Message();

        /// <summary>
        /// One token source shared by every text change; it is passed by ref, so the helper may
        /// replace it.
        /// </summary>
        System.Threading.CancellationTokenSource pToken_Search = new System.Threading.CancellationTokenSource();

        public v_Search(e_MapItem Type)
        {
            InitializeComponent();

            Configuration(Type);
        }

        //========================
        // Configuration
        //========================
        private void Configuration(e_MapItem pType)
        {
            // Stored state id, parsed with IntTryParse; only the hotel and restaurant search uses
            // it.
            pId_State = oFunction.IntTryParse(oSystem_Configuration.Local_GetValue(c_SystemConfiguration.e_SystemConfiguration.Id_State));

            pCurrent_Type = pType;

            pSearch_List = new List<c_Search>();
        }


        //========================
        // Service
        //========================
        private async Task Search()
        {
            try
            {
                // ALL and SITE both go to the site API, with the API type derived from the page's
                // type.
                if(pCurrent_Type == e_MapItem.ALL || pCurrent_Type == e_MapItem.SITE)
                {
                    oSite.Type = oFunction.MapItemTypeApiTranslate(pCurrent_Type);

                    pSearch_List = await oSite.Api_Search(ctl_Section_Search.Text);
                }
                else if(pCurrent_Type == e_MapItem.HOTEL || pCurrent_Type == e_MapItem.RESTAURANT)
                {
                    oCommerce.Type = oFunction.MapItemTypeApiTranslate(pCurrent_Type);

                    pSearch_List = await oCommerce.Api_Search(ctl_Section_Search.Text, pId_State);
                }                
                else if(pCurrent_Type == e_MapItem.EVENT)
                {
                    pSearch_List = await oEvent.Api_Search(ctl_Section_Search.Text);
                }

                // Clearing first makes results replace the previous ones; a type matching no
                // branch redraws the earlier list, which starts empty.
                List_Content.Children.Clear();

                //Generate Dynamic
                for (int i = 0; i < pSearch_List.Count(); i++)
                {
                    Item_Search oItem = new Item_Search();

                    oItem.Id = pSearch_List[i].Id;
                    oItem.Title = pSearch_List[i].Title;
                    oItem.Subtitle = pSearch_List[i].Subtitle;
                    oItem.URL_Image = pSearch_List[i].Img_Thumb;
                    oItem.Type = pSearch_List[i].Type;
                    // Category is the page's type, not the result's own Type, so under ALL every
                    // item gets ALL.
                    oItem.Category = pCurrent_Type;

                    List_Content.Children.Add(oItem);
                }
            }
            catch (Exception ex)
            {
                await oMessage.Message_Error(ex);
            }
        }


        //========================
        // Action
        //========================
        private async void Search_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                oFunction.MethodLockedSync(() =>
                {
                    // Search is marshalled to the main thread because it changes List_Content's
                    // children, which are UI elements.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Search();
                    });
                }, 500, ref pToken_Search);
            }
            catch (Exception)
            {

            }
        }
    }
}
