/*
 * Shows one commerce's restaurant page. The constructor stores the commerce id, then starts two
 * loads without awaiting them. One load fills the header, video, title, description, gallery and
 * map sections from the commerce record. The other adds one menu tile per menu entry. Scrolling
 * updates the navigation title and snaps back to the top when the page is pulled above it.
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
    public partial class v_Commerce_Restaurant : ContentPage
    {
        /// <summary>
        /// Commerce id that both loads copy into their request objects.
        /// </summary>
        int pId_Commerce;
        List<c_Menu> pMenu_List;

        c_Function oFunction = new c_Function();
        c_Commerce oCommerce = new c_Commerce();
        c_Menu oMenu = new c_Menu();

        public v_Commerce_Restaurant(int Id_Commerce)
        {
            InitializeComponent();

            // Must run first, because both loads read pId_Commerce.
            Configuration(Id_Commerce);
            // Neither call is awaited, so the page appears before data arrives, and the two loads
            // can finish in either order.
            Commerce_Load();
            Menu_Load();
        }

        void Configuration(int Id_Commerce)
        {
            pId_Commerce = Id_Commerce;
            pMenu_List = new List<c_Menu>();
        }

        void ScrollPosition(object sender, ScrolledEventArgs e)
        {
            ctl_Navigation_Title.Scroll = e.ScrollY;
            // A negative offset means the page was pulled past its top, so it jumps back to 0
            // without animation.
            if (e.ScrollY < 0)
            {
                Content_Scroll.ScrollToAsync(0, 0, false);
            }
        }

        async void Commerce_Load()
        {
            oCommerce.Id = pId_Commerce;
            await oCommerce.Api_Index();

            ctl_Navigation_Title.Title = oCommerce.Title;

            ctl_Section_Video.Title = oCommerce.Title;
            ctl_Section_Video.URL_Image = oCommerce.Img_Large;
            ctl_Section_Video.URL_Video = oCommerce.Video_URL;

            ctl_Section_Title.Title = oCommerce.Title;
            ctl_Section_Title.Subtitle = oCommerce.Category_Title;
            ctl_Section_Title.Score = oCommerce.Score;

            ctl_Section_Description.Text = oCommerce.Description;

            ctl_Section_Gallery.Gallery = oCommerce.Gallery;

            ctl_Section_Map.Lat = oCommerce.LAT;
            ctl_Section_Map.Lon = oCommerce.LON;
            ctl_Section_Map.Title = oCommerce.Title;
            ctl_Section_Map.Subtitle =  oCommerce.Category_Title;
        }

        async void Menu_Load()
        {
            oMenu.Id_Commerce = pId_Commerce;
            // Replaces the empty list set in Configuration with the fetched entries.
            pMenu_List = await oMenu.Api_List();

            // Builds one Item_Menu per entry in list order; for example, three entries add three
            // tiles to ctl_List_Menu.
            for (int i = 0; i < pMenu_List.Count(); i++)
            {
                Item_Menu ctl_Item_Menu = new Item_Menu();
                ctl_Item_Menu.Id = pMenu_List[i].Id;
                ctl_Item_Menu.Title = pMenu_List[i].Title;
                ctl_Item_Menu.URL_Image = pMenu_List[i].Img_Large;

                ctl_List_Menu.Children.Add(ctl_Item_Menu);
            }
        }
    }
}
