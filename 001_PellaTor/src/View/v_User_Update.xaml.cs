using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PellaTor.Class;
using PellaTor.Popup;
using Rg.Plugins.Popup.Services;

namespace PellaTor.View
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class v_User_Update : ContentPage
	{
		//Class
		c_Function oFunction = new c_Function();
		c_Message oMessage = new c_Message();
		c_User oUser = new c_User();

		public v_User_Update ()
		{
			// Builds the XAML page; the named Form_Entry fields stay null until then.
			InitializeComponent ();
		}

		//Event

		/// <summary>
		/// Sends the entered name, last name and birth date (dd/mm/yyyy) with the stored user's
		/// other values; a birth date that does not read as a date is marked and nothing is sent.
		/// </summary>
		async void Save_Tapped(object sender, EventArgs e)
		{
			try
			{
				DateTime dDOB;
				User_DOB.Error = !DateTime.TryParseExact(User_DOB.Text, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dDOB);
				if (User_DOB.Error) return;

				oUser.Local_GetAll();
				oUser.Name = User_Name.Text;
				oUser.LastName = User_LastName.Text;
				oUser.DOB = dDOB;

				//WS
				bool bSuccess = await oUser.Api_Update(oUser);
				if (bSuccess)
				{
					oUser.Local_Insert(e_User.Name, oUser.Name);
					oUser.Local_Insert(e_User.LastName, oUser.LastName);
				}

				//Message
				string sResult = bSuccess ? "Success" : "Error";
				oMessage.Type = sResult;
				oMessage.Icon = sResult;
				oMessage.Title = oFunction.GetTranslation("Msg_User_Update_" + sResult + "_Title");
				oMessage.Message = oFunction.GetTranslation("Msg_User_Update_" + sResult + "_Message");
				oMessage.Button_Accept = oFunction.GetTranslation("Msg_User_Update_" + sResult + "_Button_Accept");
				await oMessage.Message_Box();
			}
			catch (Exception ex)
			{
				//Message
				await oMessage.Message_Error(ex);
			}
		}
	}
}
