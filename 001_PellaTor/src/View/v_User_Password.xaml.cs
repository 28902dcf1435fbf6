/*
 * Lets the user change their password. Validate checks the three entry fields and flags each one
 * that fails. Save_Tapped goes on only when Validate passes and oFunction.getInternetAccess
 * returns true. It then shows a loading popup and sends the locally stored email with the current
 * and new passwords to Api_UpdatePassword. After that it closes the popup and shows a translated
 * success or error box: on success it leaves the page, and on failure it clears the
 * current-password field. Exceptions go to Message_Error.
 */
using System;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PellaTor.Class;
using PellaTor.Control;
using PellaTor.Popup;
using Rg.Plugins.Popup.Services;

namespace PellaTor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class v_User_Password : ContentPage
    {
        //Class
        c_Function oFunction = new c_Function();
        c_Message oMessage = new c_Message();
        c_User oUser = new c_User();
        /// <summary>
        /// One loading popup instance is reused on every tap; its Title and Message are set again
        /// before each push.
        /// </summary>
        v_PopUp_Loading oPopUp_Loading = new v_PopUp_Loading();

        public v_User_Password()
        {
            InitializeComponent();
        }

        //Function 

        Boolean Validate()
        {
            // Response starts true and each failing check only sets it false without returning
            // early, so all three fields get their Error flag refreshed in a single pass.
            Boolean Response = true;

            //Password
            if (User_Password.Text == "")
            {
                User_Password.Error = true;
                Response = false;
            }
            else
            {
                // Only the exact empty string counts as missing, so a null Text also ends up here
                // and is not flagged.
                User_Password.Error = false;
            }

            //Password New
            if (User_PasswordN.Text == "")
            {
                User_PasswordN.Error = true;
                Response = false;
            }
            else
            {
                User_PasswordN.Error = false;
            }

            //Password Confirm
            if (User_PasswordC.Text == "")
            {
                User_PasswordC.Error = true;
                Response = false;
            }
            else
            {
                // The confirmation is compared with the new password only when it is non-empty;
                // with new "abc1" and confirm "abc2", only the confirm field is flagged.
                if (User_PasswordC.Text != User_PasswordN.Text)
                {
                    User_PasswordC.Error = true;
                    Response = false;
                }
                else
                {
                    User_PasswordC.Error = false;
                }
            }

            return Response;
        }

        //Event

        async void Save_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                // Validation comes first, so incomplete input never opens the popup or reaches the
                // update call.
                if (Validate())
                {
                    if(oFunction.getInternetAccess() == true)
                    {
                        //Loading
                        oPopUp_Loading.Title = oFunction.GetTranslation("Msg_User_Password_Change_Title");
                        oPopUp_Loading.Message = oFunction.GetTranslation("Msg_User_Password_Change_Message");
                        // The popup is pushed before the update is awaited, and each result branch
                        // pops it before opening its message box.
                        await PopupNavigation.PushAsync(oPopUp_Loading);

                        //WS
                        if (await oUser.Api_UpdatePassword(oUser.Local_GetValue(e_User.Email), User_Password.Text, User_PasswordN.Text) == true)
                        {
                            //Loading
                            await PopupNavigation.PopAsync();

                            //Message
                            oMessage.Type = "Success";
                            oMessage.Icon = "Success";
                            oMessage.Title = oFunction.GetTranslation("Msg_User_Password_Change_Success_Title");
                            oMessage.Message = oFunction.GetTranslation("Msg_User_Password_Change_Success_Message");
                            oMessage.Button_Accept = oFunction.GetTranslation("Msg_User_Password_Change_Success_Button_Accept");
                            // The page is popped only after the user dismisses the success box,
                            // because Message_Box is awaited first.
                            await oMessage.Message_Box();

                            //Return
                            await Navigation.PopAsync();
                        }
                        else
                        {
                            //Loading
                            await PopupNavigation.PopAsync();

                            //Message
                            oMessage.Type = "Error";
                            oMessage.Icon = "Error";
                            oMessage.Title = oFunction.GetTranslation("Msg_User_Password_Change_Error_Title");
                            oMessage.Message = oFunction.GetTranslation("Msg_User_Password_Change_Error_Message");
                            oMessage.Button_Accept = oFunction.GetTranslation("Msg_User_Password_Change_Error_Button_Accept");
                            await oMessage.Message_Box();

                            //Restart
                            User_Password.Text = "";
                            // After a failed update, only the current-password field is cleared
                            // and marked; the new and confirm fields keep their text for another
                            // try.
                            User_Password.Error = true;
                        }
                    }
                    else
                    {
                        //Message
                        oMessage.Type = "Error";
                        oMessage.Icon = "Error";
                        oMessage.Title = oFunction.GetTranslation("Msg_System_Internet_Error_Title");
                        oMessage.Message = oFunction.GetTranslation("Msg_System_Internet_Error_Message");
                        oMessage.Button_Accept = oFunction.GetTranslation("Msg_System_Internet_Error_Button_Accept");
                        // No loading popup was pushed on this path, so nothing is popped before
                        // the message.
                        await oMessage.Message_Box();
                    }
                }

            }
            catch (Exception ex)
            {
                //Message
                await oMessage.Message_Error(ex);
            }
        }

    }
}
