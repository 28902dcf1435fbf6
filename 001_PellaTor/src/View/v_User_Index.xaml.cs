/*
 * Shows the user's name, last name and email and lets the user delete the account. The constructor
 * starts User_Index, which needs a connection, calls Local_GetAll on the shared user object and
 * passes its Id to the API to fill the labels. A delete tap runs User_Delete, which confirms,
 * shows a loading popup and calls the API delete. Only when that succeeds does it clear local user
 * data and redirect to login. Both flows report exceptions through Message_Error.
 */
using PellaTor.Class;
using PellaTor.Control;
using PellaTor.Popup;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.View
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class v_User_Index : ContentPage
	{
        c_Function oFunction = new c_Function();
        /// <summary>
        /// One message instance serves every dialog here, so properties set by an earlier dialog
        /// remain until a later path overwrites them.
        /// </summary>
        c_Message oMessage = new c_Message();
        c_User oUser = new c_User();
        v_PopUp_Loading oPopUp_Loading = new v_PopUp_Loading();
        public v_User_Index()
		{
            InitializeComponent();
            // The task is not awaited, so the constructor returns and the page can show before the
            // labels are filled.
            User_Index();
        }
        private async Task User_Index()
        {
            try
            {
                if (oFunction.getInternetAccess())
                {
                    // Runs before oUser.Id is read on the next line, because the Id sent to
                    // Api_Index is taken from this shared object.
                    oUser.Local_GetAll();
                    c_User oUser_Index = await oUser.Api_Index(oUser.Id);
                    ctl_User_Name.Text = oUser_Index.Name;
                    ctl_User_LastName.Text = oUser_Index.LastName;
                    ctl_User_Email.Text = oUser_Index.Email;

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
            catch (Exception ex)
            {
                await oMessage.Message_Error(ex);
            }
        }
        private async Task User_Delete()
        {
            try
            {
                oMessage.Title = oFunction.GetTranslation("Msg_User_Delete_Question_Title");
                oMessage.Message = oFunction.GetTranslation("Msg_User_Delete_Question_Message");
                oMessage.Button_Accept = oFunction.GetTranslation("Msg_User_Delete_Question_Button_Accept");
                oMessage.Button_Cancel = oFunction.GetTranslation("Msg_User_Delete_Question_Button_Cancel");
                // Declining the confirmation ends the method with nothing shown or deleted.
                if (await oMessage.Message_Confirmation())
                {
                    oPopUp_Loading.Title = oFunction.GetTranslation("Msg_User_Delete_Title");
                    oPopUp_Loading.Message = oFunction.GetTranslation("Msg_User_Delete_Message");
                    await PopupNavigation.PushAsync(oPopUp_Loading);
                    // Reloads the shared user so that Api_Delete receives the Id read here.
                    oUser.Local_GetAll();
                    if (await oUser.Api_Delete(oUser.Id))
                    {
                        oMessage.Type = "Success";
                        oMessage.Icon = "Success";
                        oMessage.Title = oFunction.GetTranslation("Msg_User_Delete_Success_Title");
                        oMessage.Message = oFunction.GetTranslation("Msg_User_Delete_Success_Message");
                        oMessage.Button_Accept = oFunction.GetTranslation("Msg_User_Delete_Success_Button_Accept");
                        await oMessage.Message_Box();
                        // Local data is removed only after the server reports a successful delete,
                        // so a failed delete keeps the local record.
                        oUser.Local_DeleteAll();
                        await oFunction.RedirectToLogin();
                    }
                    else
                    {
                        // The message's button closes every popup, the loading one included.
                        oMessage.Type = "Error";
                        oMessage.Icon = "Error";
                        oMessage.Title = oFunction.GetTranslation("Msg_System_Error_Title");
                        oMessage.Message = oFunction.GetTranslation("Msg_System_Error_Message");
                        oMessage.Button_Accept = oFunction.GetTranslation("Msg_System_Error_Button_Accept");
                        await oMessage.Message_Box();
                    }
                }
            }
            catch (Exception ex)
            {
                await oMessage.Message_Error(ex);
            }
        }
        private async void Delete_Tapped(object sender, EventArgs e)
        {
           // The handler is async void to fit the event signature, and User_Delete catches
           // exceptions from its own body.
           await User_Delete();
        }
    }
}
