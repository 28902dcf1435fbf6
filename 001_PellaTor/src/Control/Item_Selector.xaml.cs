/*
 * Reusable view exposing text, icon, an integer value and a pressed flag as two-way bindable
 * properties for its XAML layout. Action_Tapped marks the view pressed, then passes the tap on to
 * Action subscribers. A property-changed callback copies each new Value into a private field.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Item_Selector : ContentView
    {
        public static readonly BindableProperty pText =
              BindableProperty.Create("Text", typeof(string), typeof(Item_Selector), string.Empty, BindingMode.TwoWay);
        
        public static readonly BindableProperty pIcon =
              BindableProperty.Create("Icon", typeof(string), typeof(Item_Selector), string.Empty, BindingMode.TwoWay);

        /// <summary>
        /// Value is the only property with a change callback, which runs whenever the stored value
        /// changes, from code or a binding.
        /// </summary>
        public static readonly BindableProperty pValue =
             BindableProperty.Create("Value", typeof(int), typeof(Item_Selector), default(int), BindingMode.TwoWay, null, Value_Changed, null);

        public static readonly BindableProperty pPress =
             BindableProperty.Create("Press", typeof(bool), typeof(Item_Selector), false, BindingMode.TwoWay, null);

        public event EventHandler Action;

        public string Text
        {
            get { return (string)GetValue(pText); }
            set { SetValue(pText, value); }
        }
        
        public string Icon
        {
            get { return (string)GetValue(pIcon); }
            set { SetValue(pIcon, value); }
        }

        public int Value
        {
            get { return (int)GetValue(pValue); }
            set { SetValue(pValue, value); }
        }

        public bool Press
        {
            get { return (bool)GetValue(pPress); }
            set { SetValue(pPress, value); }
        }
        public Item_Selector()
        {
            InitializeComponent();
        }

        private int ppValue;

        /// <summary>
        /// The casts hold because pValue is registered for Item_Selector with type int.
        /// </summary>
        private static void Value_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            ((Item_Selector)bindable).ppValue = (int)newValue;
        }

        public async void Action_Tapped(object sender, System.EventArgs e)
        {
            // Press is set before subscribers run, so their handlers already read it as true.
            Press = true;
            // With no subscribers, the null-conditional call raises nothing.
            Action?.Invoke(sender, e);
        }
    }
}
