/*
 * A reusable view that shows a date, a time and an address, exposing each as a two-way bindable
 * property. Assigning a value through a property wrapper or a binding goes through SetValue, which
 * fires that property's static change callback, and the callback copies the new value into the
 * matching child control from the XAML.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Section_Date : ContentView
    {
        /// <summary>
        /// Registered under the name "Date"; XAML and bindings use that name, not the field name.
        /// </summary>
        public static readonly BindableProperty pDate = BindableProperty.Create(
            "Date",
            typeof(DateTime),
            typeof(Section_Date),
            null,
            BindingMode.TwoWay,
            null,
            Date_Changed);
        public static readonly BindableProperty pTime = BindableProperty.Create(
            "Time",
            typeof(string),
            typeof(Section_Date),
            null,
            BindingMode.TwoWay,
            null,
            Time_Changed);
        public static readonly BindableProperty pAddress = BindableProperty.Create(
            "Address",
            typeof(string),
            typeof(Section_Date),
            null,
            BindingMode.TwoWay,
            null,
            Address_Changed);

        public Section_Date()
        {
            // Creates ctl_Date, ctl_Time and ctl_Address, which the change callbacks write to.
            InitializeComponent();
        }

        public DateTime Date
        {
            set { SetValue(pDate, value); }
            get { return (DateTime)GetValue(pDate); }
        }

        public string Time
        {
            set { SetValue(pTime, value); }
            get { return (string)GetValue(pTime); }
        }

        public string Address
        {
            set { SetValue(pAddress, value); }
            get { return (string)GetValue(pAddress); }
        }

        /// <summary>
        /// Casts the sender back to this view, because the callback is static and shared by every
        /// instance.
        /// </summary>
        private static void Date_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            ((Section_Date)bindable).ctl_Date.Date = (DateTime)newValue;
        }

        private static void Time_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            ((Section_Date)bindable).ctl_Time.Text = (string)newValue;
        }

        private static void Address_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            ((Section_Date)bindable).ctl_Address.Text = (string)newValue;
        }
    }
}
