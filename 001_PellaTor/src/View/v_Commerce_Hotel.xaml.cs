/*
 * Builds a hotel detail page for one commerce id. The constructor stores the id and default search
 * values, then starts two loads without waiting for either. One fetches the commerce record and
 * copies its fields into the title, video, description, gallery and map sections. The other
 * fetches rooms for the stored stay dates and guest counts and adds one room item per result. A
 * scroll handler passes the scroll offset to the navigation title.
 */
using PellaTor.Class;
using System;
using System.Collections.Generic;

using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class v_Commerce_Hotel : ContentPage
    {
        private int pId_Commerce;
        private List<c_Room> pRoom_List;
        private DateTime pRoom_CheckIn;
        private DateTime pRoom_CheckOut;
        private int pRoom_Adult;
        private int pRoom_Children;


        private c_Function oFunction = new c_Function();
        private c_Commerce oCommerce = new c_Commerce();
        private c_Room oRoom = new c_Room();

        public v_Commerce_Hotel(int Id_Commerce)
        {
            InitializeComponent();
            // Configuration must run before both loads, because they read the stored id, and
            // Room_Load also reads the dates and guest counts.
            Configuration(Id_Commerce);
            // The returned task is not awaited, so the constructor returns before any data
            // arrives, and the two loads may finish in either order.
            Commerce_Load();
            Room_Load();
        }

        private void Configuration(int Id_Commerce)
        {
            this.pId_Commerce = Id_Commerce;
            this.pRoom_List = new List<c_Room>();
            // Check-in and check-out both start at the current moment, so the first room search
            // uses a zero-length stay.
            this.pRoom_CheckIn = DateTime.Now;
            this.pRoom_CheckOut = DateTime.Now;
            this.pRoom_Adult = 2;
            this.pRoom_Children = 0;
        }

        private void ScrollPosition(object sender, ScrolledEventArgs e)
        {
            this.ctl_Navigation_Title.Scroll = e.ScrollY;
            // A negative offset means the content was pulled past its top, so it snaps back to the
            // origin without animation.
            if (e.ScrollY < 0.0)
                Content_Scroll.ScrollToAsync(0.0, 0.0, false);
        }

        private async Task Commerce_Load()
        {
            this.oCommerce.Id = this.pId_Commerce;
            await this.oCommerce.Api_Index();
            this.ctl_Navigation_Title.Title = this.oCommerce.Title;
            this.ctl_Section_Video.Title = this.oCommerce.Title;
            this.ctl_Section_Video.URL_Image = this.oCommerce.Img_Large;
            this.ctl_Section_Video.URL_Video = this.oCommerce.Video_URL;
            this.ctl_Section_Title.Title = this.oCommerce.Title;
            this.ctl_Section_Title.Subtitle = this.oCommerce.Category_Title;
            this.ctl_Section_Title.Score = this.oCommerce.Score;
            this.ctl_Section_Description.Text = this.oCommerce.Description;
            this.ctl_Section_Gallery.Gallery = this.oCommerce.Gallery;
            this.ctl_Section_Map.Lat = this.oCommerce.LAT;
            this.ctl_Section_Map.Lon = this.oCommerce.LON;
            this.ctl_Section_Map.Title = this.oCommerce.Title;
            this.ctl_Section_Map.Subtitle = this.oCommerce.Category_Title;
        }

        private async void Room_Load()
        {
            this.oRoom.Id_Commerce = this.pId_Commerce;
            // A newly constructed CancellationToken can never be cancelled, so this request runs
            // to completion.
            this.pRoom_List = await this.oRoom.Api_List(this.pRoom_CheckIn, this.pRoom_CheckOut, this.pRoom_Adult, this.pRoom_Children, new System.Threading.CancellationToken());
            for (int Index = 0; Index < this.pRoom_List.Count; ++Index)
            {
                Control.Item_Room ItemRoom = new Control.Item_Room();
                ItemRoom.Id = this.pRoom_List[Index].Id;
                ItemRoom.Title = this.pRoom_List[Index].Title;
                ItemRoom.URL_Image = this.pRoom_List[Index].Img_Large;
                ItemRoom.Type_Room = this.pRoom_List[Index].TypeRoom_Title;
                ItemRoom.Type_Bed = this.pRoom_List[Index].TypeBed_Title;
                ItemRoom.Currency = "USD";
                // Two fixed decimals, so a price of 85.5 shows as 85.50, using the current
                // culture's decimal separator.
                ItemRoom.Price = this.pRoom_List[Index].Price.ToString("0.00");
                ItemRoom.Legend = this.oFunction.GetTranslation("Label_Per_Night");
                // Items are appended to whatever the list control already holds.
                this.ctl_List_Room.Children.Add(ItemRoom);
            }
        }
    }
}
