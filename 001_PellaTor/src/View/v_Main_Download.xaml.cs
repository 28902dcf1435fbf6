/*
 * Shows the sites stored on the device. When the page is built, it loads the local site list and
 * adds one item control per site to List_Download. If there are no local sites, it shows a
 * translated info message in that same container instead.
 */
using PellaTor.Class;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class v_Main_Download : ContentPage
    {
        private List<c_Site> pSite_List;
        private c_Function oFunction = new c_Function();
        private c_Message oMessage = new c_Message();
        private c_Site oSite = new c_Site();
        private c_Map oMap = new c_Map();

        public v_Main_Download()
        {
            InitializeComponent();

            // This call comes after InitializeComponent because it uses List_Download, which
            // InitializeComponent creates from the XAML.
            Site_List();
        }

        private void Site_List()
        {
            pSite_List = oSite.Local_List();

            if (pSite_List.Count() > 0)
            {
                // Clearing first means a repeat call replaces the existing items instead of adding
                // them again.
                List_Download.Children.Clear();

                for (int s = 0; s < pSite_List.Count(); s++)
                {
                    Control.Item_Site item = new Control.Item_Site();
                    item.Id = pSite_List[s].Id;
                    item.Title = pSite_List[s].Title;
                    item.Subtitle = pSite_List[s].Category_Title;
                    item.URL_Image = pSite_List[s].Img_Large;
                    item.Score = pSite_List[s].Score;
                    item.Lock = 0;
                    // Every item here comes from Local_List, so each one is flagged as local, with
                    // Lock fixed at 0.
                    item.Local = true;
                    List_Download.Children.Add(item);
                }
            }
            else
            {
                oMessage.Type = "Info";
                oMessage.Icon = "\uE84C";
                oMessage.Title = oFunction.GetTranslation("Msg_List_Download_Error_Title");
                oMessage.Message = oFunction.GetTranslation("Msg_List_Download_Error_Message");
                oMessage.Message_List(List_Download);
            }
        }
    }
}
