/*
 * Wraps a XAML-defined view as a reusable menu button with bindable Title and Icon properties.
 * Setting Icon raises a change callback that maps the name to a glyph on the Button_Icon element.
 * Taps on the XAML element reach Action_Tapped, which re-raises them through the public Action
 * event.
 */
using System;
using Xamarin.Essentials;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Menu_Button : ContentView
    {
        ////////Declare Propery
        public static readonly BindableProperty pTitle = BindableProperty.Create("Title", typeof(string), typeof(Menu_Button), "", defaultBindingMode: BindingMode.OneWay);
        public string Title
        {
            get => (string)GetValue(pTitle);
            set => SetValue(pTitle, value);
        }

        /// <summary>
        /// Defaults to an empty string, so the change callback runs only once a different value is
        /// set; until then Button_Icon keeps whatever text the XAML gives it.
        /// </summary>
        public static readonly BindableProperty pIcon = BindableProperty.Create("Icon", typeof(string), typeof(Menu_Button), "", defaultBindingMode: BindingMode.OneWay, propertyChanged: Icon_Changed);
        /// <summary>
        /// Holds the latest Icon value for Icon_Set to read; it is written only by Icon_Changed.
        /// </summary>
        string ppIcon;
        public string Icon
        {
            get => (string)GetValue(pIcon);
            set => SetValue(pIcon, value);
        }
        static void Icon_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            Menu_Button Menu_Button_Ctrl = (Menu_Button)bindable;
            Menu_Button_Ctrl.ppIcon = (string)newValue;
            Menu_Button_Ctrl.Icon_Set();
        }
        /// <summary>
        /// Matches names exactly and case-sensitively, so "home", an empty string or null match no
        /// branch and leave the previous glyph in place.
        /// </summary>
        void Icon_Set()
        {
            if (ppIcon == "Home")
            {
                Button_Icon.Text = "\ue948";
            }
            else if (ppIcon == "Download")
            {
                Button_Icon.Text = "\ue84c";
            }
            else if (ppIcon == "Shopping")
            {
                Button_Icon.Text = "\ue81a";
            }
            else if (ppIcon == "Preference")
            {
                Button_Icon.Text = "\ue817";
            }
            else if (ppIcon == "Password")
            {
                Button_Icon.Text = "\ue928";
            }
            else if (ppIcon == "Tutorial")
            {
                Button_Icon.Text = "\uf277";
            }
            else if (ppIcon == "Help")
            {
                Button_Icon.Text = "\uf128";
            }
            else if (ppIcon == "About")
            {
                Button_Icon.Text = "\uf129";
            }
            else if (ppIcon == "Account")
            {
                Button_Icon.Text = "\ue81d";
            }
            else if (ppIcon == "Logout")
            {
                Button_Icon.Text = "\ue8ae";
            }
            else if (ppIcon == "Login")
            {
                Button_Icon.Text = "\ue8cd";
            }
        }

        /// <summary>
        /// Subscribers receive the sender of the tap, not this Menu_Button.
        /// </summary>
        public event EventHandler            Action;
        

        
        ////////Functions

        public Menu_Button()
        {
            InitializeComponent();
        }

        private async void Action_Tapped(object sender, EventArgs e)
        {
            // Nothing happens when no handler is subscribed.
            Action?.Invoke(sender, e);
        }
    }
}
