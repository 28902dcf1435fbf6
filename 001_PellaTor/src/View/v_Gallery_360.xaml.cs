using PellaTor.Class;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class v_Gallery_360 : ContentPage
    {
        public int pType;
        public string pLang;
        public string pURL;

        PellaTor.Class.c_SystemConfiguration oSystemConfiguration = new Class.c_SystemConfiguration();

        PellaTor.Class.c_Preference oPreference = new PellaTor.Class.c_Preference();

        public v_Gallery_360(int Type, string URL)
        {
            InitializeComponent();
            oSystemConfiguration = new PellaTor.Class.c_SystemConfiguration();
            pType = Type;
            pURL = URL;

            Load_Gallery();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Clearing the source releases the viewer when the page is left; OnAppearing loads it
            // again when this same page instance is shown again.
            ctl_Gallery.Source = null;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (ctl_Gallery.Source == null)
                Load_Gallery();
        }

        private void Load_Gallery()
        {
            string pURLApi = c_Config.Api360Url;

            oPreference.Id = (int)e_Preference.CURRENT_LANGUAGE;
            // The Lang parameter below is taken from oPreference.Value after this lookup of
            // preference 1.
            oPreference.Local_Index();

            oSystemConfiguration.Local_GetValue(c_SystemConfiguration.e_SystemConfiguration.Id_Language);
            // Type 1 sends pURL, escaped, as the URL parameter. Every other type sends the same
            // value as Id.
            if (pType == 1)
            {
                ctl_Gallery.Source = pURLApi + "?Type=" + pType.ToString() + "&Lang=" + oPreference.Value + "&URL=" + Uri.EscapeDataString(pURL);
            }
            else
            {
                ctl_Gallery.Source = pURLApi + "?Type=" + pType.ToString() + "&Lang=" + oPreference.Value + "&Id=" + pURL;

            }

        }
    }
}
