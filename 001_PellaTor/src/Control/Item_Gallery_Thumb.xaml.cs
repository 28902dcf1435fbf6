/*
 * Shows a gallery thumbnail whose five bindable properties each copy their new value into a
 * private field through their change callbacks. The Type callback also sets the label's glyph.
 * Gallery_Open reads those fields: Type 1 opens a gallery page at position Order, and Type 2 opens
 * a 360 page for URL_Large.
 */
using PellaTor.Class;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.Control
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Item_Gallery_Thumb : ContentView
	{
		/// <summary>
		/// Order is the starting position passed with the Gallery list when Type is 1, so it should
		/// index into that list.
		/// </summary>
		public static readonly BindableProperty pOrder = BindableProperty.Create("Order", typeof(int), typeof(Item_Gallery_Thumb), 0, BindingMode.OneWay, null, Order_Changed);
		public static readonly BindableProperty pURL_Thumb = BindableProperty.Create("URL_Thumb", typeof(string), typeof(Item_Gallery_Thumb), "", BindingMode.OneWay, null, URL_Thumb_Changed);
		public static readonly BindableProperty pURL_Large = BindableProperty.Create("URL_Large", typeof(string), typeof(Item_Gallery_Thumb), "", BindingMode.OneWay, null, URL_Large_Changed);
		public static readonly BindableProperty pType = BindableProperty.Create("Type", typeof(int), typeof(Item_Gallery_Thumb), 0, BindingMode.OneWay, null, Type_Changed);
		public static readonly BindableProperty pGallery = BindableProperty.Create("Gallery", typeof(System.Collections.Generic.List<c_Gallery>), typeof(Item_Gallery_Thumb), null, BindingMode.OneWay, null, Gallery_Changed);
		/// <summary>
		/// Only the change callbacks write these fields. Xamarin does not raise a callback for a
		/// value equal to the default, so they stay null or 0 until a different value is bound.
		/// </summary>
		private int ppOrder;
		private string ppURL_Thumb;
		private string ppURL_Large;
		private int ppType;
		private System.Collections.Generic.List<c_Gallery> ppGallery;
		public Item_Gallery_Thumb()
		{
			this.InitializeComponent();
		}

		public int Order
		{
			get
			{
				return (int)this.GetValue(pOrder);
			}
			set
			{
				this.SetValue(pOrder, value);
			}
		}
		public string URL_Thumb
		{
			get
			{
				return (string)this.GetValue(pURL_Thumb);
			}
			set
			{
				this.SetValue(pURL_Thumb, value);
			}
		}
		public string URL_Large
		{
			get
			{
				return (string)this.GetValue(pURL_Large);
			}
			set
			{
				this.SetValue(pURL_Large, value);
			}
		}
		public int Type
		{
			get
			{
				return (int)this.GetValue(pType);
			}
			set
			{
				this.SetValue(pType, value);
			}
		}
		public System.Collections.Generic.List<c_Gallery> Gallery
		{
			get
			{
				return (System.Collections.Generic.List<c_Gallery>)this.GetValue(pGallery);
			}
			set
			{
				this.SetValue(pGallery, value);
			}
		}

		private static void Order_Changed(System.Object sender, System.Object oldValue, System.Object newValue)
		{
			(sender as Item_Gallery_Thumb).ppOrder = (int)newValue;
		}
		private static void URL_Thumb_Changed(System.Object sender, System.Object oldValue, System.Object newValue)
		{
			(sender as Item_Gallery_Thumb).ppURL_Thumb = (string)newValue;
		}
		private static void URL_Large_Changed(System.Object sender, System.Object oldValue, System.Object newValue)
		{
			(sender as Item_Gallery_Thumb).ppURL_Large = (string)newValue;
		}
		private static void Type_Changed(System.Object sender, System.Object oldValue, System.Object newValue)
		{
			// The cast assumes the callback only fires on this control type, because it is
			// registered for Item_Gallery_Thumb.
			Item_Gallery_Thumb c = sender as Item_Gallery_Thumb;
			c.ppType = (int)newValue;
			// Runs after ppType is stored, because Type_Set reads the field rather than the
			// property.
			c.Type_Set();
		}
		private static void Gallery_Changed(System.Object sender, System.Object oldValue, System.Object newValue)
		{
			(sender as Item_Gallery_Thumb).ppGallery = (System.Collections.Generic.List<c_Gallery>)newValue;
		}

		/// <summary>
		/// Type 1 gets one glyph; any other value, including 2, gets the other. Until Type changes
		/// away from 0, the label keeps its text from XAML.
		/// </summary>
		private void Type_Set()
		{
			if (ppType == 1)
			{
				Thumb_Label.Text = "\uE821";
			}
			else
			{
				Thumb_Label.Text = "\uF21D";
			}
		}

		/// <summary>
		/// For example, Type 1 with Order 3 pushes v_Gallery(ppGallery, 3). Type 2 pushes
		/// v_Gallery_360 with 1 and ppURL_Large. Any other Type does nothing.
		/// </summary>
		private async void Gallery_Open(System.Object sender, System.EventArgs args)
		{
			if (ppType == 1)
			{
				await Navigation.PushAsync(new PellaTor.View.v_Gallery(ppGallery, ppOrder));
			}
			else if (ppType == 2)
			{
				PellaTor.View.v_Gallery_360 p = new PellaTor.View.v_Gallery_360(1, ppURL_Large);
				await Navigation.PushAsync(p);
			}
		}
	}
}
