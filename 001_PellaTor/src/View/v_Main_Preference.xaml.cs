/*
 * Settings page that, when built, reads the stored current-language preference, loads the language
 * it names and shows that language's title in a cell. Tapping the cell pushes the language-choice
 * page.
 */
using PellaTor.Class;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class v_Main_Preference : ContentPage
    {
        c_Function oFunction = new c_Function();
        c_Preference oPreference = new c_Preference();
        c_Language oLanguage = new c_Language();

        #region " CONSTRUCTOR "
        public v_Main_Preference()
        {
            // Must run before Preference_Language_Get, because it creates ctl_Cell_Language, which
            // that method writes to.
            InitializeComponent();

            Preference_Language_Get();
        }
        #endregion

        #region " PREFERENCE LANGUAGE - SECTION "
        async void Preference_Language_Get()
        {
            try
            {
                oPreference.Id = (int)e_Preference.CURRENT_LANGUAGE;
                oPreference.Local_Index();

                // The preference value is text holding a language Id. If it doesn't parse,
                // int.Parse throws and the cell keeps its XAML text.
                oLanguage.Id = int.Parse(oPreference.Value);
                oLanguage.Local_Select();

                ctl_Cell_Language.Text = oLanguage.Title;
            }
            catch (Exception)
            {

            }
        }

        public async void Preference_Language_Tapped(object sender, EventArgs e)
        {
            await this.Navigation.PushAsync(new v_Main_Preference_Language());
        }
        #endregion
    }
}
