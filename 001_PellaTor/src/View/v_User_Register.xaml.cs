/*
 * Registers a new account from a form of name, last name, e-mail and password. On a tap,
 * Register_Validate flags every invalid field, and only if all pass and internet access is
 * reported does the handler show a loading popup, copy the trimmed inputs into the shared user
 * object and send it to the web API. A successful insert is also saved locally, the popup is
 * closed and the welcome page becomes the root. An e-mail conflict or a thrown exception closes
 * the popup and shows a message instead.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using PellaTor.Translation;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
namespace PellaTor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class v_User_Register : ContentPage
    {
        /// <summary>
        /// Helper objects are created once per page and reused on every tap, so oUser and the
        /// loading popup keep the values set by the previous attempt until they are overwritten.
        /// </summary>
        private PellaTor.Class.c_Validate oValidate = new PellaTor.Class.c_Validate();
        private PellaTor.Class.c_Function oFunction = new PellaTor.Class.c_Function();
        private PellaTor.Class.c_Message oMessage = new PellaTor.Class.c_Message();
        private PellaTor.Class.c_User oUser = new PellaTor.Class.c_User();
        private PellaTor.Popup.v_PopUp_Loading oPopUp_Loading = new PellaTor.Popup.v_PopUp_Loading();

        public v_User_Register()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Each field is checked even after an earlier one fails, so all invalid fields show their
        /// error state at once, and valid fields have a stale error cleared.
        /// </summary>
        bool Register_Validate()
        {
            bool bValidate = true;

            // Field validation
            if (User_Name.Text == "")
            {
                User_Name.Error = true;
                bValidate = false;
            }
            else
            {
                User_Name.Error = false;
            }
            if (User_LastName.Text == "")
            {
                User_LastName.Error = true;
                bValidate = false;
            }
            else
            {
                User_LastName.Error = false;
            }
            if (User_Email.Text == "")
            {
                User_Email.Error = true;
                bValidate = false;
            }
            else if (!oValidate.Validate_Email(User_Email.Text.Trim()))
            {
                User_Email.Error = true;
                bValidate = false;
            }
            else
            {
                User_Email.Error = false;
            }
            if (User_Password.Text == "")
            {
                User_Password.Error = true;
                bValidate = false;
            }
            else
            {
                User_Password.Error = false;
            }
            if (User_PasswordC.Text == "")
            {
                User_PasswordC.Error = true;
                bValidate = false;
            }
            else if (User_PasswordC.Text != User_Password.Text)
            {
                User_PasswordC.Error = true;
                bValidate = false;
            }
            else
            {
                User_PasswordC.Error = false;
            }

            return bValidate;
        }

        /// <summary>
        /// Runs as an async void event handler, so the try/catch is the only place its exceptions
        /// are handled.
        /// </summary>
        async void Register_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (Register_Validate())
                {
                    if (oFunction.getInternetAccess())
                    {
                        // Popup with a progress counter
                        oPopUp_Loading.Title = oFunction.GetTranslation("Msg_User_Register_Title");
                        oPopUp_Loading.Message = oFunction.GetTranslation("Msg_User_Register_Message");
                        // Title and message are set before the push because the same popup
                        // instance is reused on every attempt.
                        await PopupNavigation.PushAsync(oPopUp_Loading, true);

                        // Assign the properties
                        oUser.Name = User_Name.Text.Trim();
                        oUser.LastName = User_LastName.Text.Trim();
                        oUser.Email = User_Email.Text.Trim();
                        // The password is sent untrimmed, the same value compared in validation.
                        oUser.Password = User_Password.Text;
                        // No image is collected by this form, so an empty value is sent.
                        oUser.Img = "";
                        // Call the web API
                        await oUser.Api_Insert();

                        // Handle the result.
                        // Code 460 is the only server failure reported to the user: the e-mail is
                        // already registered. Any other failure only closes the loading popup, so
                        // the form stays open with no message.
                        if (oUser.Api_Result.success)
                        {
                            // Save the data in the SQLite database
                            oUser.Local_InsertAll(oUser);

                            // The loading popup is closed before navigating so it does not stay
                            // above the new root page.
                            await PopupNavigation.PopAllAsync(true);
                            // Set the app's new page
                            await oFunction.ShowViewinRoot(this.Navigation, new v_Main_Welcome());
                        }
                        else if (oUser.Api_Result.code == 460)
                        {
                            await PopupNavigation.PopAllAsync(true);
                            oMessage.Type = "Error";
                            oMessage.Icon = "Error";
                            oMessage.Title = oFunction.GetTranslation("Msg_User_Register_Error_Exists_Title");
                            oMessage.Message = oFunction.GetTranslation("Msg_User_Register_Error_Exists_Message");
                            oMessage.Button_Accept = oFunction.GetTranslation("Msg_User_Register_Error_Exists_Button_Accept");
                            await oMessage.Message_Box();
                            // Set after the dialog is awaited, so the e-mail field shows its error
                            // once the user has closed the message.
                            User_Email.Error = true;
                        }
                        else
                        {
                            await PopupNavigation.PopAllAsync(true);
                        }
                    }
                    else
                    {
                        // No popup was pushed on this path, so the message is shown without
                        // closing one first.
                        oMessage.Type = "Error";
                        oMessage.Icon = "Error";
                        oMessage.Title = oFunction.GetTranslation("Msg_System_Internet_Error_Title");
                        oMessage.Message = oFunction.GetTranslation("Msg_System_Internet_Error_Message");
                        oMessage.Button_Accept = oFunction.GetTranslation("Msg_System_Internet_Error_Button_Accept");
                        await oMessage.Message_Box();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any open popup, such as the loading one, is closed first so the error message is
                // not hidden behind it.
                await PopupNavigation.PopAllAsync(true);
                await oMessage.Message_Error(ex);
            }
        }

    }
}
