/*
 * Lists the available languages as selector rows, ticking the one stored under the
 * current-language preference, and wires every row's tap to a confirmation flow. On confirmation,
 * the first pressed row's id is saved as that preference and the app restarts. The list is built
 * once, from the constructor.
 */
using PellaTor.Class;
using PellaTor.Control;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.View {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class v_Main_Preference_Language: ContentPage {
		private List<c_Language> pLanguage_List;

		private c_Function oFunction = new c_Function();
		private c_Message oMessage = new c_Message();
		private c_Preference oPreference = new c_Preference();
		private c_Language oLanguage = new c_Language();

		public v_Main_Preference_Language() {
			InitializeComponent();
			Language_Configuration();
			Language_List();
		}

		private void Language_Configuration() {
			// Starts the list empty so it is not null even if loading fails.
			pLanguage_List = new List<c_Language>();
		}

		private void Language_List() {
			try {
				oPreference.Id = (int)e_Preference.CURRENT_LANGUAGE;
				oPreference.Local_Index();
				pLanguage_List = oLanguage.Local_List();

				Item_Selector oItem;

				// If loading throws partway, the rows already added stay on screen.
				for (int i = 0; i < pLanguage_List.Count(); i++) {
					oItem = new Item_Selector();
					// A missing or unreadable preference ticks no language, and all are still listed.
					if (pLanguage_List[i].Id == oFunction.IntTryParse(oPreference.Value)) {
						oItem.Icon = "\ue826";
					}
					oItem.Value = pLanguage_List[i].Id;
					oItem.Text = pLanguage_List[i].Title;
					// Every row shares one handler, so the selected row is found later by its
					// Press flag rather than by sender.
					oItem.Action += Selector_Tapped;
					List_Content.Children.Add(oItem);
				}
			} catch (Exception ex) { }
		}

		private async void Language_Set() {
			try {
				oMessage.Type = "Info";
				oMessage.Icon = "Info";
				oMessage.Title = oFunction.GetTranslation("Msg_System_Language_Change_Title");
				oMessage.Message = oFunction.GetTranslation("Msg_System_Language_Change_Message");
				oMessage.Button_Accept = oFunction.GetTranslation("Msg_System_Language_Change_Button_Accept");
				oMessage.Button_Cancel = oFunction.GetTranslation("Msg_System_Language_Change_Button_Cancel");

				if (await oMessage.Message_Confirmation()) {
					// Only the first pressed row is saved. If no row is pressed, confirming saves
					// nothing and does not restart.
					for (int i = 0; i < List_Content.Children.Count(); i++) {
						Item_Selector oItem = (Item_Selector)List_Content.Children[i];
						if (oItem.Press) {
							oPreference.Id = (int)e_Preference.CURRENT_LANGUAGE;
							// Stored as text, which Language_List parses back with IntTryParse.
							oPreference.Value = oItem.Value.ToString();
							oPreference.Local_Insert();
							oFunction.RestartApp();
							return;
						}
					}
				}
			} catch (Exception ex) { await oMessage.Message_Error(ex); }
		}

		public async void Selector_Tapped(object sender, EventArgs e) {
			// Not awaited. Language_Set catches its own errors and shows them itself.
			Language_Set();
		}
	}
}
