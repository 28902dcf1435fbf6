/*
 * Builds a page listing one menu's dishes. The constructor stores the menu id, then starts
 * Dish_Load, which awaits oMenu.Api_Index, sets the navigation title from the menu, and appends
 * one Item_Dish control per dish to ctl_List_Dish. Dish_Load is async void, so the page appears
 * before its items do.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PellaTor.Control;
using PellaTor.Class;

namespace PellaTor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class v_Commerce_Restaurant_Dish_List : ContentPage
    {
        private int pId_Menu;
        private List<c_Dish> pDish_List;

        private c_Function oFunction = new c_Function();
        private c_Menu oMenu = new c_Menu();
        private c_Dish oDish = new c_Dish();

        public v_Commerce_Restaurant_Dish_List(int Id_Menu)
        {
            InitializeComponent();

            Configuration(Id_Menu);
            // Must follow Configuration, which sets pId_Menu. It is not awaited, so the list
            // starts empty.
            Dish_Load();
        }

        #region ===== METHODS =====

        private void Configuration(int Id_Menu)
        {
            pId_Menu = Id_Menu;
            pDish_List = new List<c_Dish>();
        }

        private async void Dish_Load()
        {
            Item_Dish o;

            oMenu.Id = pId_Menu;
            await oMenu.Api_Index();

            ctl_Navigation_Title.Title = oMenu.Title;

            // Replaces the empty list created in Configuration with the menu's dishes.
            pDish_List = oMenu.MenuDish;

            for (int i = 0; i < pDish_List.Count(); i++)
            {
                o = new Item_Dish();
                o.Id = pDish_List[i].Id;
                o.Title = pDish_List[i].Title;
                o.Description = pDish_List[i].Description;
                o.URL_Image = pDish_List[i].Img_Large;
                // The currency is fixed here rather than read from the dish.
                o.Currency = "USD";
                // The price always shows two decimals, e.g. 12.5 becomes "12.50".
                o.Price = pDish_List[i].Price.ToString("0.00");
                o.Legend = "";

                ctl_List_Dish.Children.Add(o);
            }
        }

        #endregion ===== METHODS =====
    }
}
