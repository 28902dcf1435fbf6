using PellaTor.Class;
using PellaTor.Popup;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PellaTor.Control;
using Rg.Plugins.Popup.Services;

namespace PellaTor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class v_Site_Tour_Form : ContentPage
    {
        #region Default propertie

        /// <summary>
        /// Reused for every send; its site and visitor properties are overwritten before each
        /// Info_Tour call, so nothing from an earlier attempt carries over.
        /// </summary>
        c_MoreInfo oMoreInfo = new c_MoreInfo();
        c_Function oFunction = new c_Function();
        c_Message oMessage = new c_Message();
        c_Validate oValidate = new c_Validate();

        /// <summary>
        /// A single loading popup instance whose Title and Message are set again before each push.
        /// </summary>
        v_PopUp_Loading oPopUp_Loading = new v_PopUp_Loading();

        /// <summary>
        /// Site details come from the constructor and are copied into oMoreInfo only when the form
        /// is sent.
        /// </summary>
        int pSite_Id;
        string pSite_Name;
        string pSite_Type;
        string pSite_Category;
        #endregion


        public v_Site_Tour_Form(int Site_Id, string Site_Name, string Site_Type, string Site_Category)
        {
            // Must run before Configuration, because the ctl_ controls are created here.
            InitializeComponent();

            Configuration();

            pSite_Id = Site_Id;
            pSite_Name = Site_Name;
            pSite_Type = Site_Type;
            pSite_Category = Site_Category;
        }

        #region Default Event

        protected override async void OnAppearing()
        {
            base.OnAppearing();
        }

        #endregion


        #region Function

        private void Configuration()
        {
            // The custom format gives a zero-padded day, then month, then four-digit year; "/" is
            // replaced by the current culture's date separator.
            ctl_Visitor_Date.Text = DateTime.Today.ToString("dd/MM/yyyy");
            // Defaults that already pass Validate: at least one adult is required, while zero
            // children is allowed.
            ctl_Visitor_Adult.Text = "1";
            ctl_Visitor_Child.Text = "0";
        }

        /// <summary>
        /// Every field is checked with no early return, so all Error flags are refreshed in one
        /// pass and the user sees every bad field at once; the result is false if any check failed.
        /// </summary>
        private bool Validate()
        {
            bool oResult = true;

            #region ctl_Visitor_Name

            if (ctl_Visitor_Name.Text == "")
            {
                ctl_Visitor_Name.Error = true;
                oResult = false;
            }
            else
            {
                ctl_Visitor_Name.Error = false;
            }
            #endregion

            #region ctl_Visitor_Email

            // An empty email and a malformed one are flagged the same way; only the trimmed text
            // is given to Validate_Email.
            if (ctl_Visitor_Email.Text == "")
            {
                ctl_Visitor_Email.Error = true;
                oResult = false;
            }
            else if (!oValidate.Validate_Email(ctl_Visitor_Email.Text.Trim()))
            {
                ctl_Visitor_Email.Error = true;
                oResult = false;
            }
            else
            {
                ctl_Visitor_Email.Error = false;
            }
            #endregion

            #region ctl_Visitor_Date

            if (ctl_Visitor_Date.Text == "")
            {
                ctl_Visitor_Date.Error = true;
                oResult = false;
            }
            else
            {
                ctl_Visitor_Date.Error = false;
            }
            #endregion

            #region ctl_Visitor_Adult

            // An empty adult count is rewritten to "0" as well as flagged, so the field shows why
            // it failed; for example, clearing the field and tapping send leaves "0" marked in
            // error.
            if (ctl_Visitor_Adult.Text == "" || ctl_Visitor_Adult.Text == "0")
            {
                ctl_Visitor_Adult.Text = "0";
                ctl_Visitor_Adult.Error = true;
                oResult = false;
            }
            else
            {
                ctl_Visitor_Adult.Error = false;
            }
            #endregion

            #region ctl_Visitor_Child

            // Unlike the adult count, "0" is accepted here and only an empty field fails.
            if (ctl_Visitor_Child.Text == "")
            {
                ctl_Visitor_Child.Error = true;
                oResult = false;
            }
            else
            {
                ctl_Visitor_Child.Error = false;
            }
            #endregion

            return oResult;
        }

        private async Task Send()
        {
            try
            {
                // When validation fails the method ends silently; the only feedback is the Error
                // flags set on the fields.
                if (Validate())
                {
                    oPopUp_Loading.Title = oFunction.GetTranslation("Msg_MoreInfo_Tour_Title");
                    oPopUp_Loading.Message = oFunction.GetTranslation("Msg_MoreInfo_Tour_Message");

                    // The loading popup is shown before the request is built, so every later path,
                    // including the catch, must close it with PopAllAsync before showing a
                    // message.
                    await PopupNavigation.PushAsync(oPopUp_Loading);

                    oMoreInfo.Site_Id = pSite_Id;
                    oMoreInfo.Site_Name = pSite_Name;
                    oMoreInfo.Site_Type = pSite_Type;
                    oMoreInfo.Site_Category = pSite_Category;
                    oMoreInfo.Visitor_Name = ctl_Visitor_Name.Text;
                    oMoreInfo.Visitor_Email = ctl_Visitor_Email.Text;
                    oMoreInfo.Visitor_Date = ctl_Visitor_Date.Text;
                    // Only emptiness and "0" were checked above, so a value typed with non-digit
                    // characters makes Convert.ToInt32 throw; the catch below then closes the
                    // popup and shows the error.
                    oMoreInfo.Visitor_Adult = Convert.ToInt32(ctl_Visitor_Adult.Text);
                    oMoreInfo.Visitor_Child = Convert.ToInt32(ctl_Visitor_Child.Text);

                    // Info_Tour reports success as a boolean; a false result is shown as a generic
                    // system error rather than an exception.
                    if (await oMoreInfo.Info_Tour())
                    {
                        await PopupNavigation.PopAllAsync();

                        oMessage.Type = "Success";
                        oMessage.Icon = "Success";
                        oMessage.Title = oFunction.GetTranslation("Msg_MoreInfo_Tour_Success_Title");
                        oMessage.Message = oFunction.GetTranslation("Msg_MoreInfo_Tour_Success_Message");
                        oMessage.Button_Accept = oFunction.GetTranslation("Msg_MoreInfo_Tour_Success_Button_Accept");

                        await oMessage.Message_Box();
                    }
                    else
                    {
                        await PopupNavigation.PopAllAsync();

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
                System.Console.WriteLine("==========================================================================================");
                System.Console.WriteLine(ex.Message);
                System.Console.WriteLine("==========================================================================================");

                // PopAllAsync closes the loading popup if it was pushed; the exception is then
                // shown to the user through Message_Error.
                await PopupNavigation.PopAllAsync();
                await oMessage.Message_Error(ex);
            }
        }
        #endregion

        #region Event

        /// <summary>
        /// Send catches its own exceptions, so awaiting it from this async void handler does not
        /// let a failure escape to the UI thread.
        /// </summary>
        public async void Send_Tapped(object sender, EventArgs e)
        {
            await Send();
        }

        #endregion
    }
}
