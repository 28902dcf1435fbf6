/*
 * Drives the sign-in page: it checks the e-mail and password entries, checks for a connection,
 * calls the user API behind a loading popup, stores the returned user locally and opens the
 * welcome page. Login and Omit end the same way. Each stores a c_User, fetches it again with
 * Api_Index by Id, copies the token onto the fetched copy, stores that copy, closes every popup
 * and then shows v_Main_Welcome. Every failure ends in the shared oMessage dialog. Register and
 * Forgot push their pages on the page's own navigation stack.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PellaTor.Class;
using PellaTor.Popup;
using Rg.Plugins.Popup.Services;

namespace PellaTor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class v_User_Login : ContentPage
    {
        // FUNCTION
        private c_Function oFunction = new c_Function();
        private c_Validate oValidate = new c_Validate();
        /// <summary>
        /// Every dialog on the page uses this one instance, and each path sets Type, Icon, Title,
        /// Message and Button_Accept before Message_Box so no text is left over from an earlier
        /// dialog.
        /// </summary>
        private c_Message oMessage = new c_Message();
        /// <summary>
        /// The loading popup is built once with the page and reused by both Login and Omit, which
        /// set its Title and Message before each push.
        /// </summary>
        private v_PopUp_Loading oPopUp_Loading = new v_PopUp_Loading();


//===========================================================================
// CONSTRUCTER
//===========================================================================
        public v_User_Login()
        {
            // InitializeComponent must run first because it creates Spacer and the other named
            // controls used here and in every handler; the spacer then takes the status bar height
            // so the content starts below it.
            InitializeComponent();

            // STATUS BAR
            Spacer.HeightRequest = App.StatusBarHeight;
        }

//===========================================================================
// POSITION
//===========================================================================
        void Scroll_Position(System.Object sender, Xamarin.Forms.ScrolledEventArgs e)
        {
            // A negative ScrollY means the view was pulled past its top, so it is snapped back to
            // 0,0 without animation; the returned task is not awaited.
            if (e.ScrollY < 0) 
                Content_Scroll.ScrollToAsync(0, 0, false);
        }


//===========================================================================
// LOGIN
//===========================================================================
        private bool Login_Validate()
        {
            // Both fields are checked even when the e-mail fails, so each entry's Error flag is
            // refreshed on every attempt; for example, an empty e-mail and a filled password set
            // the e-mail flag, clear the password flag and return false.
            bool bResult = true;

            if(User_Email.Text == "")
            {
                User_Email.Error = true;
                bResult = false;
            }
            else if(!oValidate.Validate_Email(User_Email.Text))
            {
                User_Email.Error = true;
                bResult = false;
            }
            else
            {
                User_Email.Error = false;
            }

            if(User_Password.Text == "")
            {
                User_Password.Error = true;
                bResult = false;
            }
            else
            {
                User_Password.Error = false;
            }

            return bResult;
        }

        private async System.Threading.Tasks.Task Login()
        {
            try
            {
                // VALIDATE
                if(Login_Validate())
                {
                    // The connection is checked before the loading popup is pushed, so the offline
                    // dialog in the else branch is shown with no popup open.
                    if(oFunction.getInternetAccess())
                    {
                        // PRGRESS BAR
                        oPopUp_Loading.Title = oFunction.GetTranslation("Msg_User_Login_Title");
					    oPopUp_Loading.Message = oFunction.GetTranslation("Msg_User_Login_Message");
                        // The popup is pushed before the API call and stays open until one of the
                        // PopAllAsync calls closes it.
                        await PopupNavigation.PushAsync(oPopUp_Loading);

                        // LOGIN API
                        c_User oUser = new c_User();
                        // Only the e-mail is trimmed: the password is sent as typed, as the
                        // register page stores it, spaces at either end included.
                        oUser = await oUser.Api_Login(User_Email.Text.Trim(), User_Password.Text);
                
                        // RESULT
                        if(oUser.Api_Result.success)
                        {
                            // GET DATA
                            oUser.Local_InsertAll(oUser);
                    
                            // GET DATA AGAIN
                            c_User oUser_Temp = await oUser.Api_Index(oUser.Id);
                            // The token from the login response is copied onto the user fetched by
                            // Api_Index before it is stored, so the stored record keeps the login
                            // token.
                            oUser_Temp.Token = oUser.Token;
                            oUser.Local_InsertAll(oUser_Temp);

                            // GO TO WELCOME PAGE
                            await PopupNavigation.PopAllAsync(true);
                            // All popups are closed before navigating, so the loading popup is not
                            // left over the welcome page.
                            await oFunction.ShowViewinRoot(Navigation, new v_Main_Welcome());
                        }
                        else
                        {
                            // PUSH ALERT
                            await PopupNavigation.PopAllAsync(true);

                            // ERROR - 462 no account
                            if(oUser.Api_Result.code == 462)
                            {
                                // Code 462 shows the translated login error dialog and flags the
                                // password entry.
                                oMessage.Type = "Error";
                                oMessage.Icon = "Error";
                                oMessage.Title = oFunction.GetTranslation("Msg_User_Login_Error_Title");
                                oMessage.Message = oFunction.GetTranslation("Msg_User_Login_Error_Message");
                                oMessage.Button_Accept = oFunction.GetTranslation("Msg_User_Login_Error_Button_Accept");
                                await oMessage.Message_Box();

                                // FOCUS
                                User_Password.Error = true;
                            }
                            // ERROR - 463 wrong password
                            else if(oUser.Api_Result.code == 463)
                            {
                                // Code 463 shows a dialog with the same translation keys as 462.
                                // Any other failure code shows no dialog and only reaches the
                                // password reset below, so the user sees just the flagged entry.
                                oMessage.Type = "Error";
                                oMessage.Icon = "Error";
                                oMessage.Title = oFunction.GetTranslation("Msg_User_Login_Error_Title");
                                oMessage.Message = oFunction.GetTranslation("Msg_User_Login_Error_Message");
                                oMessage.Button_Accept = oFunction.GetTranslation("Msg_User_Login_Error_Button_Accept");
                                await oMessage.Message_Box();
                            }

                            // REFRESH PASSWORD
                            User_Password.Text = "";

                            // FOCUS
                            User_Password.Error = true;
                        }
                    }
                    // NOT INTERNET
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
            catch(Exception ex)
            {
                // Any exception from validation, the API calls or navigation is caught here and
                // passed to Message_Error.
                await oMessage.Message_Error(ex);
            }
        }

        /// <summary>
        /// Takes no input and skips validation: it builds a c_User with Id 1 and a fixed token,
        /// then follows the same store, fetch again and navigate steps as a successful Login.
        /// </summary>
        private async System.Threading.Tasks.Task Omit()
        {
            try
            {
                // VALIDATE
                if(oFunction.getInternetAccess())
                {
                    // PRGRESS BAR
                    oPopUp_Loading.Title = oFunction.GetTranslation("Msg_User_Login_Title");
					oPopUp_Loading.Message = oFunction.GetTranslation("Msg_User_Login_Message");
                    await PopupNavigation.PushAsync(oPopUp_Loading);

			        // USER API SEARCH
			        c_User oUser = new c_User();
                    oUser.Id = 1;
                    oUser.Token = "YOUR_DEMO_USER_TOKEN";

                    // GET DATA
                    oUser.Local_InsertAll(oUser);
                    
                    // GET DATA AGAIN
                    c_User oUser_Temp = await oUser.Api_Index(oUser.Id);
                    // As in Login, the fetched copy gets the token set just above before it is
                    // stored.
                    oUser_Temp.Token = oUser.Token;
                    oUser.Local_InsertAll(oUser_Temp);

                    // GO TO WELCOME PAGE
                    await PopupNavigation.PopAllAsync(true);
                    await oFunction.ShowViewinRoot(Navigation, new v_Main_Welcome());
                }
                else
                {
                    // The offline dialog uses the same translation keys as the one in Login.
                    oMessage.Type = "Error";
                    oMessage.Icon = "Error";
                    oMessage.Title = oFunction.GetTranslation("Msg_System_Internet_Error_Title");
                    oMessage.Message = oFunction.GetTranslation("Msg_System_Internet_Error_Message");
                    oMessage.Button_Accept = oFunction.GetTranslation("Msg_System_Internet_Error_Button_Accept");
                    await oMessage.Message_Box();
                }
            }
            catch(Exception ex)
            {
                await oMessage.Message_Error(ex);
            }
        }


//===========================================================================
// EVENT
//===========================================================================
        private async void Loggin_Tapped(System.Object sender, EventArgs e)
        {
            // This async void handler only awaits Login, which catches exceptions thrown in its
            // own body.
            await Login();
        }

        private async void Omit_Tapped(System.Object sender, EventArgs e)
        {
            await Omit();
        }

        private async void Register_Tapped(System.Object sender, EventArgs e)
        {
            // Register and Forgot are pushed on this page's navigation stack, while the welcome
            // page is opened through ShowViewinRoot.
            await this.Navigation.PushAsync(new v_User_Register());
        }

        private async void Forgot_Tapped(System.Object sender, EventArgs e)
        {
            await this.Navigation.PushAsync(new v_User_Forgot());
        }
    }
}
