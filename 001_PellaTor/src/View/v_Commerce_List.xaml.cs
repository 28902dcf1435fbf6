/*
 * Shows the businesses of one map type (hotel, restaurant or bar) as a row of category filters
 * above a list that grows page by page. The constructor sets the shared state, then starts the
 * category load and the first list load without awaiting either, so both run at once. Tapping a
 * category resets the page to 1 and reloads the list, and the load-more control fetches the next
 * page and appends it. pCommerce_Page and pCommerce_Category are shared by every fetch and decide
 * what the next one asks for.
 */
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace PellaTor.View
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class v_Commerce_List : ContentPage
	{
		Class.c_SystemConfiguration oSystem_Configuration = new Class.c_SystemConfiguration();
		Class.c_Function oFuntion = new Class.c_Function();
		Class.c_Message oMessage = new Class.c_Message();
		Class.c_Commerce oCommerce = new Class.c_Commerce();
		Class.c_Category oCategory = new Class.c_Category();

		int pId_State;
		int pCommerce_Page;
		int pCommerce_Type;
		int pCommerce_Category;
		int pCommerce_Request;
		string pCommerce_Icon;
		Class.e_MapItem pCommerce_MapType;
		List<Class.c_Category> pCategory_List;
		List<Class.c_Commerce> pCommerce_List;

		public v_Commerce_List(Class.e_MapItem Commerce_Type)
		{
			InitializeComponent();
			Configuration(Commerce_Type);
			Category_List();
			Commerce_List();
		}

		void Configuration(Class.e_MapItem Commerce_Type)
		{
			// The state id read from local settings goes into every Api_Finder call, and category
			// 0 matches the "All" item that Category_List adds first.
			pId_State = oFuntion.IntTryParse(oSystem_Configuration.Local_GetValue(Class.c_SystemConfiguration.e_SystemConfiguration.Id_State));
			pCommerce_Page = 1;
			pCommerce_Type = oFuntion.MapItemTypeApiTranslate(Commerce_Type);
			pCommerce_MapType = Commerce_Type;
			pCommerce_Category = 0;
			pCategory_List = new List<Class.c_Category>();
			pCommerce_List = new List<Class.c_Commerce>();
			// A type other than these three leaves the title as the XAML sets it and the icon
			// null.
			switch (Commerce_Type)
			{
				case Class.e_MapItem.HOTEL:
					ctl_Navigation_Title.Title = oFuntion.GetTranslation("Label_Hotel");
					pCommerce_Icon = "\uE94E";
					break;
				case Class.e_MapItem.RESTAURANT:
					ctl_Navigation_Title.Title = oFuntion.GetTranslation("Label_Restaurant");
					pCommerce_Icon = "\uE94F";
					break;
				case Class.e_MapItem.BAR_DISCO:
					ctl_Navigation_Title.Title = oFuntion.GetTranslation("Label_Bar");
					pCommerce_Icon = "\uE953";
					break;
			}
		}

		async void Category_List()
		{
			Control.Item_Category oItem_Category = new Control.Item_Category
			{
				Id = 0,
				Type = pCommerce_Type,
				Status = "Select",
				Title = oFuntion.GetTranslation("Label_All"),
				URL_Image = "Icon_All"
			};
			oItem_Category.Action += Category_Tapped;
			// The "All" item is added and selected before the await, so it is always first and
			// shows even while the category request is still pending.
			List_Category.Children.Add(oItem_Category);

			pCategory_List = await oCategory.Api_List(pCommerce_Type);
			for (int i = 0; i < pCategory_List.Count(); i++)
			{
				oItem_Category = new Control.Item_Category
				{
					Id = pCategory_List[i].Id,
					Type = pCommerce_Type,
					Status = "Normal",
					Title = pCategory_List[i].Title,
					URL_Image = pCategory_List[i].Img_Thumb
				};
				oItem_Category.Action += Category_Tapped;
				List_Category.Children.Add(oItem_Category);
			}
		}

		void Category_Set()
		{
			// Every item is reset first so only the tapped one ends up selected. If no child has
			// Press set, nothing is selected and no fetch runs. Each child is cast to
			// Item_Category, so List_Category must hold nothing else.
			for (int i = 0; i < List_Category.Children.Count(); i++)
			{
				((Control.Item_Category)List_Category.Children[i]).Status = "Normal";
			}
			for (int i = 0; i < List_Category.Children.Count(); i++)
			{
				Control.Item_Category oPress = (Control.Item_Category)List_Category.Children[i];
				if (oPress.Press == true)
				{
					oPress.Status = "Select";
					oPress.Press = false;

					pCommerce_Category = oPress.Id;
					pCommerce_Page = 1;
					Commerce_List();

					break;
				}
			}
		}

		async void Commerce_List()
		{
			try
			{
				ctl_Item_Load_More.Status = "Loading";
				// Each fetch takes a number, and one answered after a newer fetch began is
				// dropped, so a slow answer for the previous category adds nothing to the new one.
				int iRequest = ++pCommerce_Request;
				if (pCommerce_Page == 1)
				{
					// Page 1 means a new filter, so the earlier cards are removed, while later
					// pages only append to List_Content.
					pCommerce_List.Clear();
					List_Content.Children.Clear();
				}

				oCommerce.Type = pCommerce_Type;
				oCommerce.Category = pCommerce_Category;
				List<Class.c_Commerce> lstData = await oCommerce.Api_Finder(pId_State, pCommerce_Page, new CancellationToken());
				if (iRequest != pCommerce_Request)
					return;
				// pCommerce_List keeps only the latest page, while List_Content keeps every card
				// shown so far.
				pCommerce_List = lstData;
				for (int i = 0; i < pCommerce_List.Count; i++)
				{
					Control.Item_Commerce oItem_Commerce = new Control.Item_Commerce
					{
						Id = pCommerce_List[i].Id,
						Title = pCommerce_List[i].Title,
						Subtitle = pCommerce_List[i].Category_Title,
						URL_Image = pCommerce_List[i].Img_Large,
						Score = pCommerce_List[i].Score,
						Category = pCommerce_MapType
					};
					List_Content.Children.Add(oItem_Commerce);
				}

				// An empty page disables load-more. For example, if page 2 returns 0 items, the
				// status becomes Disabled and the page still moves on to 3.
				if(pCommerce_List.Count() > 0)
					ctl_Item_Load_More.Status = "Normal";
				else
					ctl_Item_Load_More.Status = "Disabled";

				// The page advances only after a successful fetch. A failed call leaves the page
				// number unchanged, and the control back at "Normal" to try again.
				pCommerce_Page++;
			}
			catch (Exception ex)
			{
				ctl_Item_Load_More.Status = "Normal";
				await oMessage.Message_Error(ex);
			}
		}

		public async void Search_Tapped(object sender, EventArgs e)
		{
			await Navigation.PushAsync(new v_Search(pCommerce_MapType));
		}

		public async void More_Tapped(object sender, EventArgs e)
		{
			// Asks for pCommerce_Page, which the last successful fetch already moved past the
			// loaded page, so the new items are appended.
			Commerce_List();
		}

		public async void Category_Tapped(object sender, EventArgs e)
		{
			Category_Set();
		}
	}
}
