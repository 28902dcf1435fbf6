/*
 * A reusable button view whose look is chosen by a bindable Type string and whose taps are
 * forwarded to subscribers. Setting Type runs Type_Changed, which caches the value and calls
 * Type_Set to swap style classes on ctl_Content and ctl_Label. Action_Tapped raises the Action
 * event.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Button_Form : ContentView
    {
        /// <summary>
        /// The default empty string matches no branch in Type_Set, so it assigns no style class.
        /// </summary>
        public static readonly BindableProperty pType = BindableProperty.Create("Type", typeof(string), typeof(Button_Form), "", propertyChanged: Type_Changed);
        /// <summary>
        /// Holds the last Type value passed to Type_Changed, for Type_Set to read.
        /// </summary>
        string ppType;
        /// <summary>
        /// Registered without a change callback, so nothing in this class reacts when Title
        /// changes.
        /// </summary>
        public static readonly BindableProperty pTitle = BindableProperty.Create("Title", typeof(string), typeof(Button_Form), "");

        public Button_Form() { InitializeComponent(); }
        public event EventHandler Action;

        public string Type
        {
            set { SetValue(pType, value); }
            get { return (string)GetValue(pType); }
        }

        public string Title
        {
            set { SetValue(pTitle, value); }
            get { return (string)GetValue(pTitle); }
        }

        /// <summary>
        /// Static callback shared by every instance; the cast recovers the instance whose Type
        /// changed.
        /// </summary>
        static void Type_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            Button_Form view = (Button_Form)bindable;
            view.ppType = (string)newValue;
            view.Type_Set();
        }

        /// <summary>
        /// The comparison is exact and case-sensitive, so "primary" or any unlisted value leaves
        /// both style classes as they were.
        /// </summary>
        void Type_Set()
        {
            if (ppType == "Primary")
            {
                ctl_Content.StyleClass = new string[] { "Button_Form_Primary" };
                ctl_Label.StyleClass = new string[] { "Button_Form_Primary_Label" };
            }
            else if (ppType == "Secondary")
            {
                ctl_Content.StyleClass = new string[] { "Button_Form_Secondary" };
                ctl_Label.StyleClass = new string[] { "Button_Form_Secondary_Label" };
            }
            else if (ppType == "Facebook")
            {
                ctl_Content.StyleClass = new string[] { "Button_Form_Facebook" };
                ctl_Label.StyleClass = new string[] { "Button_Form_Facebook_Label" };
            }
            else if (ppType == "Google")
            {
                ctl_Content.StyleClass = new string[] { "Button_Form_Google" };
                ctl_Label.StyleClass = new string[] { "Button_Form_Google_Label" };
            }
            else if (ppType == "Error")
            {
                ctl_Content.StyleClass = new string[] { "Button_Form_Error" };
                ctl_Label.StyleClass = new string[] { "Button_Form_Error_Label" };
            }
        }

        /// <summary>
        /// Passes the original sender and arguments to Action, and does nothing when no handler is
        /// subscribed.
        /// </summary>
        public async void Action_Tapped(object sender, EventArgs e)
        {
            Action?.Invoke(sender, e);
        }
    }
}
