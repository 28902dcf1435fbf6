/*
 * Displays one event as a tappable Xamarin.Forms view built from six bindable properties. Id and
 * Date are copied into private fields by their change callbacks, while Address and Time are
 * written straight into the ctl_Address and ctl_Time controls. Title and URL_Image have no
 * callbacks and are only stored. A tap opens a v_Event page for the cached Id.
 */
using System;
using PellaTor.View;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.Control
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Item_Event : ContentView
	{
		/// <summary>
		/// Cached by Id_Changed and read by Action_Tapped; it stays 0 until Id is set to a
		/// different value, since callbacks run only on change.
		/// </summary>
		private int ppId;
		private DateTime ppDate;
		
		/// <summary>
		/// The default of 0 is also the value ppId holds before any binding.
		/// </summary>
		public static readonly BindableProperty pId = BindableProperty.Create("Id", typeof(int), typeof(Item_Event), 0, BindingMode.OneWay, null, Id_Changed);
		public int Id
		{
			get { return (int)GetValue(pId); }
			set { SetValue(pId, value); }
		}		
		
		public static readonly BindableProperty pTitle = BindableProperty.Create("Title", typeof(string), typeof(Item_Event), string.Empty);
		public string Title
		{
			get { return (string)GetValue(pTitle); }
			set { SetValue(pTitle, value); }
		}
		
		public static readonly BindableProperty pAddress = BindableProperty.Create("Address", typeof(string), typeof(Item_Event), string.Empty, BindingMode.OneWay, null, Address_Changed);
		public string Address
		{
			get { return (string)GetValue(pAddress); }
			set { SetValue(pAddress, value); }
		}
		
		/// <summary>
		/// Only the time of day reaches the screen; the date part of this value is dropped.
		/// </summary>
		public static readonly BindableProperty pTime = BindableProperty.Create("Time", typeof(DateTime), typeof(Item_Event), null, BindingMode.OneWay, null,Time_Changed);
		public DateTime Time
		{
			get { return (DateTime)GetValue(pTime); }
			set { SetValue(pTime, value); }
		}
		
		public static readonly BindableProperty pURL_Image = BindableProperty.Create("URL_Image", typeof(string), typeof(Item_Event), string.Empty);
		public string URL_Image
		{
			get { return (string)GetValue(pURL_Image); }
			set { SetValue(pURL_Image, value); }
		}
		
		/// <summary>
		/// The value travels through ppDate into Date_Set, which copies it to ctl_Date.
		/// </summary>
		public static readonly BindableProperty pDate = BindableProperty.Create("Date", typeof(DateTime), typeof(Item_Event), null, BindingMode.OneWay, null, Date_Changed);
        public DateTime Date
        {
            get { return (DateTime)GetValue(pDate); }
            set { SetValue(pDate, value); }
        }

        public Item_Event()
		{
			// Creates the ctl_ controls that the change callbacks write into, so it must run
			// before any property is set.
			InitializeComponent();
		}
		
		static void Id_Changed(BindableObject bindable, object oldValue, object newValue)
		{
			Item_Event x = (Item_Event)bindable;
			x.ppId = (int)newValue; 
		}
		
		static void Date_Changed(BindableObject bindable, object oldValue, object newValue)
		{
			Item_Event x = (Item_Event)bindable;	
			x.ppDate = (DateTime)newValue;
			x.Date_Set();
		}
		
		static void Address_Changed(BindableObject bindable, object oldValue, object newValue)
		{
			Item_Event x = (Item_Event)bindable;
			x.ctl_Address.Text =(string)newValue;			
		}
		
		static void Time_Changed(BindableObject bindable, object oldValue, object newValue)
		{
			Item_Event x = (Item_Event)bindable;
            // The 24-hour clock, as there is no AM/PM marker: a start of 14:05 shows as "14:05".
            x.ctl_Time.Text = ((DateTime)newValue).ToString("HH:mm");
        }
        void Date_Set()
        {
            ctl_Date.Date = this.ppDate;
        }
        /// <summary>
        /// Because the handler is async void, an exception from PushAsync is not returned to the
        /// caller.
        /// </summary>
        async public void Action_Tapped(System.Object sender, System.EventArgs e)
        {             
            var v = new v_Event(ppId);   
            await Navigation.PushAsync(v);
        }
	}
}
