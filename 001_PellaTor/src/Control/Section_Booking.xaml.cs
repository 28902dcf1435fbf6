/*
 * Shows a titled services section with three buttons for one site, and opens a site form page when
 * a button is tapped. The host page supplies the site's id, name, type and category through
 * bindable properties. The constructor loads the XAML, then sets each button's text and icon and
 * attaches its tap handler. Each handler reads the four current values and pushes a new form page.
 */
using PellaTor.Enum;
using PellaTor.View;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Section_Booking : ContentView
    {
        #region BINDABLE PROPERTIES
        /// <summary>
        /// Defaults to 0, so the form receives 0 if no binding sets an id.
        /// </summary>
        public static readonly BindableProperty pSite_Id =
            BindableProperty.Create("Site_Id", typeof(int), typeof(Section_Booking), 0);

        public int Site_Id
        {
            get { return (int)GetValue(pSite_Id); }
            set { SetValue(pSite_Id, value); }
        }

        /// <summary>
        /// Defaults to an empty string rather than null. The same applies to the type and category
        /// properties.
        /// </summary>
        public static readonly BindableProperty pSite_Name =
            BindableProperty.Create("Site_Name", typeof(string), typeof(Section_Booking), "");

        public string Site_Name
        {
            get { return (string)GetValue(pSite_Name); }
            set { SetValue(pSite_Name, value); }
        }

        public static readonly BindableProperty pSite_Type =
            BindableProperty.Create("Site_Type", typeof(string), typeof(Section_Booking), "");

        public string Site_Type
        {
            get { return (string)GetValue(pSite_Type); }
            set { SetValue(pSite_Type, value); }
        }

        public static readonly BindableProperty pSite_Category =
            BindableProperty.Create("Site_Category", typeof(string), typeof(Section_Booking), "");

        public string Site_Category
        {
            get { return (string)GetValue(pSite_Category); }
            set { SetValue(pSite_Category, value); }
        }
        #endregion

        Class.c_Function oFunction = new Class.c_Function();

        public Section_Booking()
        {
            // Must run before Configuration, because the ctl_ controls it uses are created here.
            InitializeComponent();

            Configuration();
        }

        private void Configuration()
        {
            // Section Title
            ctl_Section_Title.Align = eAlign.Left;
            ctl_Section_Title.Title = "Servicios";

            // Tour
            ctl_Button_Tour.Icon = "\uE8EB";
            ctl_Button_Tour.Title = "Quiero un tour a éste lugar";

            // Handlers are attached only here. Calling Configuration a second time would subscribe
            // them twice, so one tap would push two pages.
            ctl_Button_Tour.Action += Tour_Tapped;

            // Guide
            ctl_Button_Guide.Icon = "\uE954";
            ctl_Button_Guide.Title = "Quiero un guía";

            ctl_Button_Guide.Action += Guide_Tapped;
            
            // Transport
            ctl_Button_Transport.Icon = "\uE951";
            ctl_Button_Transport.Title = "Quiero un transporte";

            ctl_Button_Transport.Action += Transport_Tapped;
        }

        #region EVENTOS
        public async void Tour_Tapped(object sender, EventArgs e)
        {
            // Reads the bound values at tap time, so the page opens with the latest values rather
            // than those present at construction.
            await Navigation.PushAsync(new v_Site_Tour_Form(Site_Id, Site_Name, Site_Type, Site_Category));
        }

        public async void Guide_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new v_Site_Tour_Form(Site_Id, Site_Name, Site_Type, Site_Category));
        }

        public async void Transport_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new v_Site_Tour_Form(Site_Id, Site_Name, Site_Type, Site_Category));
        }
        #endregion
    }
}
