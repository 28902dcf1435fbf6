/*
 * Builds a page that shows the given routes as a column of route items: the constructor loads the
 * XAML layout, then creates one Item_Route control per route and appends it to List_Content.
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
    public partial class v_Site_Route_List : ContentPage
    {
        #region // Declare Variables //
        c_Function oFunction = new c_Function();
        c_Message oMessage = new c_Message();
        #endregion

        #region // Constructor //
        public v_Site_Route_List(List<c_Route> List)
        {
            // This must run first, because it creates List_Content, which Route_List fills.
            InitializeComponent();
            Route_List(List);
        }
        #endregion

        #region // Function //
        private async void Route_List(List<c_Route> pRoute_List)
        {
            // Add Items To List //
            for (int i = 0; i < pRoute_List.Count(); i++)
            {
                // Items are added in list order, and an empty list leaves the page empty.
                Control.Item_Route oItem_Route = new Control.Item_Route();
                oItem_Route.Id = pRoute_List[i].Id;
                oItem_Route.Title = pRoute_List[i].Title;
                oItem_Route.Subtitle = pRoute_List[i].Description;
                oItem_Route.Level = pRoute_List[i].Level;
                // Two-digit hours and minutes, so 1:05 shows as "01:05 Hrs.".
                oItem_Route.Duration = pRoute_List[i].Duration.ToString("HH:mm") + " Hrs.";
                List_Content.Children.Add(oItem_Route);
            }
        }
        #endregion
    }
}
