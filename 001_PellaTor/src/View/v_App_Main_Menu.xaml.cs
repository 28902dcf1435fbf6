/*
 * Side menu page that shows the locally stored user's name and email, picks which menu entries are
 * visible from the stored id, and turns taps into navigation. Most entries push a new page on the
 * current navigation stack. Home goes through a helper that shows the main page in the root.
 * Logout shows a loading popup, deletes the local user data, closes the popups and redirects to
 * login.
 */
using System;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using PellaTor.Class;
using PellaTor.Popup;
using Rg.Plugins.Popup.Services;

namespace PellaTor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class v_App_Main_Menu : ContentPage
    {
        #region Class
        c_Function oFunction = new c_Function();
        c_Message oMessage = new c_Message();
        c_User oUser = new c_User();
        #endregion

        #region View
        /// <summary>
        /// One popup instance is kept per page and reused, with its title and message reset on each
        /// logout.
        /// </summary>
        v_PopUp_Loading oPopUp_Loading = new v_PopUp_Loading();
        #endregion

        public v_App_Main_Menu()
        {
            InitializeComponent();
            // This must come after InitializeComponent, because User_Info writes to the named XAML
            // controls.
            User_Info();
        }

        #region Function
        private void Scroll_Position(object sender, ScrolledEventArgs e)
        {            
            // A negative offset means the content was scrolled above its top, so it is snapped
            // back to 0,0 without animation.
            if (e.ScrollY < 0)
            {                
                Content_Scroll.ScrollToAsync(0, 0, false);
            }
        }

        #endregion

        #region User info
        private void User_Info()
        {
            // Convert.ToInt32 returns 0 for a null value and throws on non-numeric text, which
            // would fail page construction.
            int iId = Convert.ToInt32(oUser.Local_GetValue(e_User.Id));
            string sName = oUser.Local_GetValue(e_User.Name);
            string sLastName = oUser.Local_GetValue(e_User.LastName);
            string sEmail = oUser.Local_GetValue(e_User.Email);
            User_Info_Panel.Title = sName + " " + sLastName;
            User_Info_Panel.Subtitle = sEmail;

            // With id 1, account, download, shopping, preference, password and logout are hidden
            // and login is shown. Any other id hides only login.
            if (iId == 1)
            {
                ctl_Menu_02.IsVisible = false;//account
                ctl_Menu_03.IsVisible = false;//download
                ctl_Menu_04.IsVisible = false;//shopping                
                ctl_Menu_05.IsVisible = false;//preference          
                ctl_Menu_06.IsVisible = false;//password          
                ctl_Menu_10.IsVisible = false;//logout
                ctl_Menu_11.IsVisible = true;//login
            }
            else
            {
                ctl_Menu_11.IsVisible = false;//login
            }

        }

        private async void User_Password_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new v_User_Password());
        }

        private async void User_Logout_Tapped(object sender, EventArgs e)
        {
            try
            {
                oPopUp_Loading.Title = oFunction.GetTranslation("Msg_User_Logout_Title");                
                oPopUp_Loading.Message = oFunction.GetTranslation("Msg_User_Logout_Message");                
                // The popup push is awaited before the local data is deleted.
                await PopupNavigation.PushAsync(oPopUp_Loading, true);

                //Delete User info
                oUser.Local_DeleteAll();

                //Close Loading
                await PopupNavigation.PopAllAsync(true);

                //Logout
                await oFunction.RedirectToLogin();
            }
            catch (Exception ex)
            {
                // An exception from any step of the logout sequence is reported through oMessage
                // instead of escaping the async void handler.
                await oMessage.Message_Error(ex);
            }
        }

        private async void User_Index_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new v_User_Index());
        }

        private async void User_Login_Tapped(object sender, EventArgs e)
        {
            // This uses the same redirect as logout but leaves the local user data in place.
            await oFunction.RedirectToLogin();
        }
        #endregion

        #region Go Page

        private async void Home_Tapped(object sender, EventArgs e)
        {
            // Home is shown in the navigation root instead of being pushed on top of the menu.
            await oFunction.ShowViewinRoot(Navigation, new v_App_Main());
        }

        private async void Download_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new v_Main_Download());            
        }
        
        private async void Shopping_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new v_Main_Shopping());            
        }

        private async void Preference_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new v_Main_Preference());            
        }

        private async void Tutorial_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new v_Main_Tutorial());            
        }

        private async void Help_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new v_Main_Help());            
        }

        private async void About_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new v_Main_About());            
        }
        #endregion

    }
}
