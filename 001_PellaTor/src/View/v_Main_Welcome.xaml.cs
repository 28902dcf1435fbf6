/*
 * Shows a welcome page that cycles faded background images while it loads system configuration and
 * language, then compares the app version with the stored one and may offer a store update. The
 * constructor starts the animation loop and the loading sequence without awaiting either, so both
 * run side by side on the UI thread. The Start tap handler clears the shared Animation_Run flag
 * and replaces the root page with the main view.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class v_Main_Welcome : ContentPage
    {
        #region View Resources
            private PellaTor.Class.c_Function oFunction = new PellaTor.Class.c_Function();
            private PellaTor.Class.c_Language oLanguage = new PellaTor.Class.c_Language();
            private PellaTor.Class.c_Preference oPreference = new PellaTor.Class.c_Preference();
            private PellaTor.Class.c_Message oMessage = new PellaTor.Class.c_Message();
            /// <summary>
            /// Read only at the top of each animation cycle, so clearing it lets the current cycle
            /// of up to about six seconds finish before the loop exits.
            /// </summary>
            private bool Animation_Run;
        #endregion

        #region View Constructor
            public v_Main_Welcome()
            {
                InitializeComponent();
                this.Animation_Run = true;
                // Not awaited because a constructor cannot await and this loop runs until
                // Animation_Run is cleared.
                this.Animation();
                // Not awaited; errors are caught inside Configuration and shown as a message
                // rather than thrown here.
                this.Configuration();
            }

            private async Task Configuration()
            {
                try
                {
                    // The configuration and language are reloaded first because App_Version reads
                    // stored configuration values and translated message texts.
                    await this.oFunction.ReloadSystemConfiguration();
                    await this.oLanguage.ReloadLanguage();     
                    await this.App_Version();               
                }
                catch (Exception ex)
                {
                    await this.oMessage.Message_Error(ex);
                }
            }

            /// <summary>
            /// Returns true when no update is required or there is no internet access, and false
            /// when a required update was offered or an error occurred; Configuration ignores the
            /// result.
            /// </summary>
            private async Task<bool> App_Version()
            {
                try
                {
                    if(this.oFunction.getInternetAccess() == true)
                    {
                        PellaTor.Class.c_SystemConfiguration oSystemConfiguration = new PellaTor.Class.c_SystemConfiguration();
                        string LastVersion = oSystemConfiguration.Local_GetValue(Class.c_SystemConfiguration.e_SystemConfiguration.Version);
                        bool UpdateRequired = this.oFunction.BoolTryParse(oSystemConfiguration.Local_GetValue(Class.c_SystemConfiguration.e_SystemConfiguration.Update));
                        // Any string difference counts as a new version, so "1.2" against "1.10"
                        // is treated as outdated with no numeric ordering.
                        if(Class.c_Config.AppVersion != LastVersion)
                        {
                            if(UpdateRequired == true)
                            {
                                this.oMessage.Icon = "Alert";
                                this.oMessage.Title = this.oFunction.GetTranslation("Msg_System_Update_Title");
                                this.oMessage.Message = this.oFunction.GetTranslation("Msg_System_Update_Message");
                                this.oMessage.Button_Accept = this.oFunction.GetTranslation("Msg_System_Update_Button_Accept");
                                this.oMessage.Button_Cancel = this.oFunction.GetTranslation("Msg_System_Update_Button_Cancel");
                                if(await this.oMessage.Message_Confirmation() == true)
                                {
                                    await this.oFunction.Store_Open();
                                    return false;
                                }
                                // Declining the required update also returns false, the same as
                                // accepting it.
                                return false;
                            }
                            else{ return true; }
                        }
                        return true;
                    }
                    else
                    {
                        this.oMessage.Type = "Error";
                        this.oMessage.Icon = "Error";
                        this.oMessage.Title = this.oFunction.GetTranslation("Msg_System_Internet_Error_Title");
                        this.oMessage.Message = this.oFunction.GetTranslation("Msg_System_Internet_Error_Message");
                        this.oMessage.Button_Accept = this.oFunction.GetTranslation("Msg_System_Internet_Error_Button_Accept");
                        await this.oMessage.Message_Box();
                        // Without internet access the error box is shown, but the result is still
                        // true, the same as when no update is needed.
                        return true;
                    }
                }
                catch(Exception ex)
                {
                    await this.oMessage.Message_Error(ex);
                    return false;
                }
            }
        #endregion  

        #region Animation
            private async Task Animation()
            {
                int Total = 6;
                int Count = 1;
                while(this.Animation_Run == true)
                {
                    // The format "00" pads the counter, so a Count of 3 gives the image source
                    // "Welcome_03".
                    this.Welcome_Background.Source = "Welcome_" + Count.ToString("00");
                    // Opacity is reset to zero so each new image fades in from invisible.
                    this.Welcome_Background.Opacity = 0;
                    await this.Welcome_Background.FadeTo(0.7, 1000, Easing.Linear);
                    // A full cycle takes about six seconds: one second fading in, four seconds
                    // shown and one second fading out.
                    await Task.Delay(4000);
                    await this.Welcome_Background.FadeTo(0.0, 1000, Easing.Linear);

                    Count ++;
                    // Resetting when Count reaches Total means Count only takes the values 1 to 5.
                    if (Count == Total) { Count = 1; }
                }
            }
        #endregion
        #region View Events
            private async void Start(object sender, EventArgs e)
            {
                try 
                {
                    ((StackLayout)sender).IsEnabled = false;
                    ((StackLayout)sender).Opacity = 0.5;
                    // The sender is disabled and dimmed for 50 ms as tap feedback, and disabling
                    // it blocks a second tap during that time.
                    await Task.Delay(50);
                    ((StackLayout)sender).Opacity = 1;
                    ((StackLayout)sender).IsEnabled = true;
                    // The page is replaced as root, so its background loop ends with it.
                    this.Animation_Run = false;
                    await this.oFunction.ShowViewinRoot(this.Navigation, new PellaTor.View.v_App_Main());
                }
                catch (Exception ex)
                {
                    // The sender is enabled again so the user can retry after the error message.
                    await this.oMessage.Message_Error(ex);
                    ((StackLayout)sender).IsEnabled = true;
                }
            }
        #endregion    
    }
}
