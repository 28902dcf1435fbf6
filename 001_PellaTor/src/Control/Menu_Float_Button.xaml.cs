/*
 * Provides a floating button whose look is chosen by a single string property. Setting Type stores
 * the new value, then applies a matching style class to frm_Button and a matching glyph character
 * to lbl_Icon. Taps on the button are forwarded to subscribers of the Action event.
 */
using System;

using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace PellaTor.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Menu_Float_Button : ContentView
    {


        /// <summary>
        /// The change callback runs only when the value actually changes, so leaving Type at its
        /// empty default never restyles the button, and the XAML-defined appearance stays.
        /// </summary>
        public static readonly BindableProperty pType = BindableProperty.Create("Type", typeof(string), typeof(Menu_Float_Button), "", BindingMode.OneWay, propertyChanged: Type_Changed);


        public string Type
        {
            get { return (string)GetValue(pType); }
            set { SetValue(pType, value); }
        }
        /// <summary>
        /// Holds the latest Type value for Type_Set and Icon_Set, which read it instead of taking a
        /// parameter.
        /// </summary>
        private string ppType;

        public Menu_Float_Button()
        {
            InitializeComponent();

        }

        private static void Type_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            Menu_Float_Button control = (Menu_Float_Button)bindable;
            // Must be assigned before the two setters run, because both branch on this field.
            control.ppType = (string)newValue;
            control.Type_Set();
            control.Icon_Set();
        }
        private void Type_Set()
        {
            // An unrecognized value matches no branch, so the previous style class is kept rather
            // than cleared.
            if (ppType == "Menu")
                this.frm_Button.StyleClass = new[] { "Menu_Float_Button_Menu" };
            else if (ppType == "Panic")
                this.frm_Button.StyleClass = new[] { "Menu_Float_Button_Panic" };
            else if (ppType == "More")
                this.frm_Button.StyleClass = new[] { "Menu_Float_Button_More" };
            else if (ppType == "RadarOn")
                this.frm_Button.StyleClass = new[] { "Menu_Float_Button_RadarOn" };
            else if (ppType == "RadarOff")
                this.frm_Button.StyleClass = new[] { "Menu_Float_Button_RadarOff" };
            else if (ppType == "Location")
                this.frm_Button.StyleClass = new[] { "Menu_Float_Button_Location" };
            else if (ppType == "WalkOn")
                this.frm_Button.StyleClass = new[] { "Menu_Float_Button_WalkOn" };
            else if (ppType == "WalkOff")
                this.frm_Button.StyleClass = new[] { "Menu_Float_Button_WalkOff" };
            else if (ppType == "DriveOn")
                this.frm_Button.StyleClass = new[] { "Menu_Float_Button_DriveOn" };
            else if (ppType == "DriveOff")
                this.frm_Button.StyleClass = new[] { "Menu_Float_Button_DriveOff" };
        }
        private void Icon_Set()
        {
            // On and Off variants of Walk and Drive share one glyph, so for those pairs only the
            // style class from Type_Set tells the states apart; an unrecognized value leaves the
            // current icon text in place.
            if (ppType == "Menu")
                this.lbl_Icon.Text = ((char)0xE8D2).ToString();
            else if (ppType == "Panic")
                this.lbl_Icon.Text = ((char)0xF12A).ToString();
            else if (ppType == "More")
                this.lbl_Icon.Text = ((char)0xE8FD).ToString();
            else if (ppType == "RadarOn")
                this.lbl_Icon.Text = ((char)0xE86B).ToString();
            else if (ppType == "RadarOff")
                this.lbl_Icon.Text = ((char)0xE869).ToString();
            else if (ppType == "Location")
                this.lbl_Icon.Text = ((char)0xE891).ToString();
            else if (ppType == "WalkOn")
                this.lbl_Icon.Text = ((char)0xF183).ToString();
            else if (ppType == "WalkOff")
                this.lbl_Icon.Text = ((char)0xF183).ToString();
            else if (ppType == "DriveOn")
                this.lbl_Icon.Text = ((char)0xF1B9).ToString();
            else if (ppType == "DriveOff")
                this.lbl_Icon.Text = ((char)0xF1B9).ToString();
        }

        public event EventHandler Action;
       private async void Action_Tapped(object sender, EventArgs e)
        {
            // Passes the original sender and event args through unchanged, and does nothing when
            // no handler is attached.
            Action?.Invoke(sender, e);
        }
    }
}
