/*
 * A search-result view that shows either a label or an image and, when tapped, opens a detail page
 * for its item. The change callbacks for the bindable properties Id, Type and Category copy each
 * new value into a private field. Action_Tapped reads those fields to pick the page and pass the
 * Id. A change of Type also switches which control is visible. Title, Subtitle and URL_Image
 * register no callback.
 */
using System;
using Xamarin.Essentials;
using PellaTor.Class;
using PellaTor.View;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.Control
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Item_Search : ContentView
	{
		/// <summary>
		/// These copies of the bindable values are updated only by the propertyChanged callbacks
		/// below, so they keep their defaults until a value is set.
		/// </summary>
		private int ppId;
		private int ppType;
		private e_MapItem ppCategory;
		c_Message oMessage = new c_Message();
	
		public Item_Search ()
		{
			InitializeComponent ();
		}

		public int Id
		{
			get { return (int) GetValue(pId); }
			set { SetValue(pId, value); }
		}

		public string Title
		{
			get { return (string) GetValue(pTitle); }
			set { SetValue(pTitle, value); }
		}

		public string Subtitle
		{
			get { return (string) GetValue(pSubtitle); }
			set { SetValue(pSubtitle, value); }
		}

		public string URL_Image
		{
			get { return (string) GetValue(pURL_Image); }
			set { SetValue(pURL_Image, value); }
		}

		public int Type
		{
			get { return (int) GetValue(pType); }
			set { SetValue(pType, value); }
		}

		public e_MapItem Category
		{
			get { return (e_MapItem) GetValue(pCategory); }
			set { SetValue(pCategory, value); }
		}

		/// <summary>
		/// Only Id, Type and Category register change callbacks, so only those three feed the
		/// fields used on tap.
		/// </summary>
		public static readonly BindableProperty pId = BindableProperty.Create("Id", typeof(int), typeof(Item_Search), 0, propertyChanged: Id_Changed, defaultBindingMode: BindingMode.OneWay);
		public static readonly BindableProperty pTitle = BindableProperty.Create("Title", typeof(string), typeof(Item_Search), string.Empty, defaultBindingMode: BindingMode.OneWay);
		public static readonly BindableProperty pSubtitle = BindableProperty.Create("Subtitle", typeof(string), typeof(Item_Search), string.Empty, defaultBindingMode: BindingMode.OneWay);
		public static readonly BindableProperty pURL_Image = BindableProperty.Create("URL_Image", typeof(string), typeof(Item_Search), string.Empty, defaultBindingMode: BindingMode.OneWay);
		public static readonly BindableProperty pType = BindableProperty.Create("Type", typeof(int), typeof(Item_Search), 0, propertyChanged: Type_Changed, defaultBindingMode: BindingMode.OneWay);
		public static readonly BindableProperty pCategory = BindableProperty.Create("Category", typeof(e_MapItem), typeof(Item_Search), null, propertyChanged: Category_Changed, defaultBindingMode: BindingMode.OneWay);
		
		private static void Id_Changed(BindableObject bindable, object oldValue, object newValue)
		{
			Item_Search b = (Item_Search) bindable;
			b.ppId = (int) newValue;
		}
		
		private static void Type_Changed(BindableObject bindable, object oldValue, object newValue)
		{
			Item_Search b = (Item_Search) bindable;
			b.ppType = (int) newValue;

			b.Type_Set();
		}
		
		private static void Category_Changed(BindableObject bindable, object oldValue, object newValue)
		{
			Item_Search b = (Item_Search) bindable;
			b.ppCategory = (e_MapItem) newValue;
		}

		private async void Type_Set()
		{
			// A Type of 1 shows ctl_Label and hides ctl_Image, while any other value, such as the
			// default 0, shows the image instead.
			if (ppType == 1)
			{
				ctl_Image.IsVisible = false;
				ctl_Label.IsVisible = true;
			}
			else
			{
				ctl_Image.IsVisible = true;
				ctl_Label.IsVisible = false;
			}
		}

		public async void Action_Tapped(object sender, EventArgs e)
		{
			try
			{
				// Type 1 items never navigate. OFFLINE and SITE both open v_Site, and any category
				// outside these five opens nothing.
				if (ppType != 1)
				{
					if (ppCategory == e_MapItem.OFFLINE || ppCategory == e_MapItem.SITE)
					{
						await Navigation.PushAsync(new v_Site(ppId));
					}
					else if (ppCategory == e_MapItem.EVENT)
					{
						await Navigation.PushAsync(new v_Event(ppId));
					}
					else if (ppCategory == e_MapItem.HOTEL)
					{
						await Navigation.PushAsync(new v_Commerce_Hotel(ppId));
					}
					else if (ppCategory == e_MapItem.RESTAURANT)
					{
						await Navigation.PushAsync(new v_Commerce_Restaurant(ppId));
					}
				}
			}
			catch (Exception exc)
			{
				// Errors from building a page or from PushAsync are passed to oMessage, so they
				// don't escape this async void handler.
				await oMessage.Message_Error(exc);
			}
		}
	}
}
