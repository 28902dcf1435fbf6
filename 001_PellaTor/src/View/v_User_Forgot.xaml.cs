/*
 * Lets a user request a password reset by mail address from a Xamarin.Forms page. Tapping Save
 * runs Validate, checks internet access, shows a loading popup while Api_ResetPassword runs, and
 * then reports the result in a message box built from translated texts. On success the page pops
 * itself off the navigation stack; on failure or with no connection it stays open. The helper
 * objects are created once per page and shared across taps.
 */
using PellaTor.Class;
using PellaTor.Control;
using PellaTor.Popup;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class v_User_Forgot : ContentPage
    {
        c_Function oFunction = new c_Function();
        /// <summary>
        /// One message object is reused for every dialog. Type, Icon, Title, Message and
        /// Button_Accept are overwritten before each Message_Box call, so all five are set every
        /// time.
        /// </summary>
        c_Message oMessage = new c_Message();
        c_User oUser = new c_User();

        /// <summary>
        /// One loading popup instance is pushed for each reset request and removed with
        /// PopupNavigation.PopAsync once the API call returns.
        /// </summary>
        v_PopUp_Loading oPopUp_Loading = new v_PopUp_Loading();

        public v_User_Forgot()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns false and flags User_Mail's Error only when its text equals the empty string.
        /// Otherwise it clears the flag, so a corrected entry removes an earlier error mark.
        /// </summary>
        bool Validate()
        {
            bool ReturnValue = true;
            if(User_Mail.Text == "")
            {
                User_Mail.Error = true;
                ReturnValue = false;
            }
            else { User_Mail.Error = false; }
            return ReturnValue;
        }


        private async void Save_Tapped(object sender, EventArgs e)
        {
            try
            {
                if(Validate())
                {
                    if (oFunction.getInternetAccess())
                    {
                        // Show Loading
                        oPopUp_Loading.Title = oFunction.GetTranslation("Msg_User_Password_Reset_Title");
                        oPopUp_Loading.Message = oFunction.GetTranslation("Msg_User_Password_Reset_Message");
                        await PopupNavigation.PushAsync(oPopUp_Loading, true);

                        // The loading popup is already on the stack before this await, so the
                        // PopAsync calls in both branches below remove it.
                        if (await oUser.Api_ResetPassword(User_Mail.Text))
                        {
                            // Hide Loading
                            PopupNavigation.PopAsync();

                            oMessage.Type = "Success";
                            oMessage.Icon = "Success";
                            oMessage.Title = oFunction.GetTranslation("Msg_User_Password_Reset_Success_Title");
                            oMessage.Message = oFunction.GetTranslation("Msg_User_Password_Reset_Success_Message");
                            oMessage.Button_Accept = oFunction.GetTranslation("Msg_User_Password_Reset_Success_Button_Accept");
                            await oMessage.Message_Box();
                            // The page closes only after the success box has been awaited, so the
                            // user sees the confirmation first.
                            await Navigation.PopAsync();
                        }
                        else
                        {
                            // Hide Loading
                            PopupNavigation.PopAsync();

                            oMessage.Type = "Error";
                            oMessage.Icon = "Error";
                            oMessage.Title = oFunction.GetTranslation("Msg_User_Password_Reset_Error_Title");
                            oMessage.Message = oFunction.GetTranslation("Msg_User_Password_Reset_Error_Message");
                            oMessage.Button_Accept = oFunction.GetTranslation("Msg_User_Password_Reset_Error_Button_Accept");
                            await oMessage.Message_Box();

                            // On failure the mail field is marked in error and the page stays
                            // open, so the user can correct the address and tap again.
                            User_Mail.Error = true;
                        }
                    }
                    else
                    {
                        oMessage.Type = "Error";
                        oMessage.Icon = "Error";
                        oMessage.Title = oFunction.GetTranslation("Msg_System_Internet_Error_Title");
                        oMessage.Message = oFunction.GetTranslation("Msg_System_Internet_Error_Message");
                        oMessage.Button_Accept = oFunction.GetTranslation("Msg_System_Internet_Error_Button_Accept");
                        await oMessage.Message_Box();
                    }
                }
            }
            catch (Exception exception)
            {
                // An exception from validation, translation, popup or API calls lands here and is
                // shown through Message_Error.
                await oMessage.Message_Error(exception);
            }
        }
    }
}
