/*
 * Runs a product list page. The constructor adds an "All" entry to the category strip and then
 * runs the product-list step, which disables the load-more control and shows a translated alert
 * box. A tap on a category item goes through Category_Tapped to Category_Set. Category_Set
 * re-marks the selection, stores the chosen category Id, resets the page to 1 and reruns the
 * product-list step. The load-more control reruns the same step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using PellaTor.Class;

namespace PellaTor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class v_Product_List : ContentPage
    {
    //==================================================
    //DECLARE : PAGE VARIABLE
    //==================================================
        c_SystemConfiguration oSystem_Configuration = new c_SystemConfiguration();
        c_Function oFunction = new c_Function();
        c_Message oMessage = new c_Message();
        c_Product oProduct = new c_Product();

//==================================================
//DECLARE : CONTENT VARIABLE
//==================================================
        private int pProduct_Page;
        private int pProduct_Category;
        private List<c_Category> pCategory_List;
        private List<c_Product> pProduct_List;
        
//==================================================
//DECLARE : POPUP MESSAGE
//==================================================
        private string pPopUp_Message_Icon;
        private string pPopUp_Message_Type;
        private string pPopUp_Message_Title;
        private string pPopUp_Message_Message;
        private string pPopUp_Message_Button;

//==================================================
//CONSTRUCTOR : BASE
//==================================================
        public v_Product_List()
        {
            // InitializeComponent must run first, because the calls after it use List_Category and
            // ctl_Item_Load_More, which are named elements of the page's XAML.
            InitializeComponent();
            Configuration();
            // Both calls are async void, so the constructor does not wait for them and can return
            // while Product_List is still awaiting its message box.
            Category_List();
            Product_List();
        }
        private void Configuration()
        {

        }

//==================================================
//SECTION : CATEGORY LIST
//==================================================
        private async void Category_List()
        {
            Control.Item_Category ctl_Item_Category_All = new Control.Item_Category();
            // Id 0 marks the "All" entry. Its status starts as "Select", so it shows as chosen
            // before any tap.
            ctl_Item_Category_All.Id = 0;
            ctl_Item_Category_All.Type = 1;
            ctl_Item_Category_All.Status = "Select";
            ctl_Item_Category_All.Title = oFunction.GetTranslation("Label_All");
            ctl_Item_Category_All.URL_Image = "Icon_All";
            // Subscribing Category_Tapped to this item's Action is what routes its tap into
            // Category_Set.
            ctl_Item_Category_All.Action += Category_Tapped;
            List_Category.Children.Add(ctl_Item_Category_All);
        }
        private void Category_Set()
        {
            // Each child is cast to Control.Item_Category, so a child of any other type would
            // throw InvalidCastException. This first pass resets every item to "Normal", leaving
            // at most one item in "Select".
            for (int i = 0; i < List_Category.Children.Count(); i++)
            {
                ((Control.Item_Category)List_Category.Children[i]).Status = "Normal";
            }
            for (int i = 0; i < List_Category.Children.Count(); i++)
            {
                Control.Item_Category ctl_Item_Category = (Control.Item_Category)List_Category.Children[i];

                // Only the first item with Press true is handled. Its Press flag is cleared before
                // the reload. If no item is pressed, every item stays "Normal" and nothing
                // reloads.
                if (ctl_Item_Category.Press == true)
                {
                    ctl_Item_Category.Status = "Select";
                    ctl_Item_Category.Press = false;
                    pProduct_Category = ctl_Item_Category.Id;
                    pProduct_Page = 1;
                    Product_List();
                    break;
                }
            }
        }

//==================================================
//SECTION : PRODUCT LIST
//==================================================
        private async void Product_List()
        {
            // Each run sets the load-more control to "Disabled" before it shows the alert.
            ctl_Item_Load_More.Status = "Disabled";

            // oMessage is one instance for the whole page, so each run overwrites its icon, type,
            // title, text and button label before Message_Box is awaited.
            oMessage.Icon = "Alert";
            oMessage.Type = "Alert";
            oMessage.Title = oFunction.GetTranslation("Msg_System_Covid_Title");
            oMessage.Message = oFunction.GetTranslation("Msg_System_Covid_Message");
            oMessage.Button_Accept = oFunction.GetTranslation("Msg_System_Covid_Button_Accept");
            await oMessage.Message_Box();
        }
 
//==================================================
//SECTION : SEARCH
//==================================================
        public async void Search_Tapped(object sender, EventArgs e)
        {
            
        }

//==================================================
//SECTION : BUTTON HANDLER
//==================================================
        public async void More_Tapped(object sender, EventArgs e)
        {
            // Reruns the product-list step and leaves pProduct_Page and pProduct_Category
            // unchanged.
            Product_List();
        }
        public async void Category_Tapped(object sender, EventArgs e)
        {
            Category_Set();
        }
    }
}
