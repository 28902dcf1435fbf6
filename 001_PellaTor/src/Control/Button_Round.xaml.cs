/*
 * Implements a rounded button view: a frame holding a title label between start and end icon
 * labels, all taken from bindable string properties. Setting Type restyles the frame and the three
 * labels by swapping their StyleClass lists. A tap arrives through Action_Tapped and is passed on
 * to subscribers of the Action event.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Button_Round : ContentView
    {
        /// <summary>
        /// Only this property has a change callback, so changing Type restyles the view, while
        /// Title and the icons bind their text without extra code. Because the callback runs only
        /// when the value changes, the empty default applies no style classes by itself.
        /// </summary>
        public static readonly BindableProperty pType = BindableProperty.Create("Type", typeof(string), typeof(Button_Round), "", BindingMode.TwoWay, null, Type_Changed);
        /// <summary>
        /// Holds the last Type value, written by Type_Changed before Type_Set reads it.
        /// </summary>
        string ppType;
        public string Type { get { return (string)GetValue(pType); } set { SetValue(pType, value); } }
        public static readonly BindableProperty pTitle = BindableProperty.Create("Title", typeof(string), typeof(Button_Round), "", BindingMode.TwoWay, null, null);
        public string Title { get { return (string)GetValue(pTitle); } set { SetValue(pTitle, value); } }
        public static readonly BindableProperty pIcon_Start = BindableProperty.Create("Icon_Start", typeof(string), typeof(Button_Round), "", BindingMode.TwoWay, null, null);

        public string Icon_Start { get { return (string)GetValue(pIcon_Start); } set { SetValue(pIcon_Start, value); } }
        public static readonly BindableProperty pIcon_End = BindableProperty.Create("Icon_End", typeof(string), typeof(Button_Round), "", BindingMode.TwoWay, null, null);
        public string Icon_End { get { return (string)GetValue(pIcon_End); } set { SetValue(pIcon_End, value); } }

        static void Type_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            // The callback is static, so the instance is taken from the bindable argument.
            Button_Round b = (Button_Round)bindable;
            b.ppType = (string)newValue;

            b.Type_Set();
        }

        public Button_Round()
        {
            InitializeComponent();

        }

        void Type_Set()
        {
            // Any value other than "Primary" or "Error" falls to the default branch, which gives
            // the same classes as "Primary", so "primary" in lower case or an empty string still
            // looks primary.
            switch (ppType)
            {
                case "Primary":
                    frm_Button.StyleClass = new List<string> { "Button_Round_Primary" };

                    lbl_Title.StyleClass = new List<string> { "Button_Round_Label_Primary" };

                    lbl_Icon_Start.StyleClass = new List<string> { "Button_Round_Label_Primary" };
                    lbl_Icon_End.StyleClass = new List<string> { "Button_Round_Label_Primary" };

                    break;
                case "Error":
                    // "Error" maps to the Panic style class names.
                    frm_Button.StyleClass = new List<string> { "Button_Round_Panic" };

                    lbl_Title.StyleClass = new List<string> { "Button_Round_Label_Panic" };

                    lbl_Icon_Start.StyleClass = new List<string> { "Button_Round_Label_Panic" };
                    lbl_Icon_End.StyleClass = new List<string> { "Button_Round_Label_Panic" };

                    break;
                default:
                    frm_Button.StyleClass = new List<string> { "Button_Round_Primary" };

                    lbl_Title.StyleClass = new List<string> { "Button_Round_Label_Primary" };

                    lbl_Icon_Start.StyleClass = new List<string> { "Button_Round_Label_Primary" };
                    lbl_Icon_End.StyleClass = new List<string> { "Button_Round_Label_Primary" };

                    break;
            }

        }

        public event EventHandler Action;

        /// <summary>
        /// Passes the received sender and event args through unchanged; with no subscribers the tap
        /// does nothing.
        /// </summary>
        public async void Action_Tapped(object sender, System.EventArgs e)
        {
            Action?.Invoke(sender, e);
        }
    }
}
