/*
 * A reusable Xamarin.Forms button body made of a title label flanked by optional start and end
 * icon labels. Setting Type copies the value into ppType and restyles all three labels through
 * Type_Set. Setting either icon to non-empty text pads that label on the side facing the title. A
 * tap routed to Action_Tapped is re-raised to subscribers through the Action event.
 */
#pragma warning disable CS0108 // Member hides inherited member; missing new keyword

using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;


namespace PellaTor.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Button_Content : Xamarin.Forms.ContentView
    {
        public Button_Content()
        {
            // Builds the XAML tree that assigns lbl_Title, lbl_Icon_Start and lbl_Icon_End, which
            // the change handlers below dereference.
            InitializeComponent();
        }

        /// <summary>
        /// Raised by Action_Tapped, passing through the tap's own sender and arguments.
        /// </summary>
        public event EventHandler Action;

        /// <summary>
        /// Bindable property callbacks fire only when the value actually changes, so the default ""
        /// never runs Type_Changed and the labels keep their XAML styling until Type is set.
        /// </summary>
        public static readonly BindableProperty pType =
            BindableProperty.Create(propertyName: "Type",
            returnType: typeof(string),
            declaringType: typeof(Button_Content),
            defaultValue: "",
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: Type_Changed);

        public string Type
        {
            get { return (string)GetValue(pType); }
            set { SetValue(pType, value); }
        }

        /// <summary>
        /// Copy of Type written only by Type_Changed and read by Type_Set.
        /// </summary>
        string ppType;

        /// <summary>
        /// With no change callback, this class itself does nothing when Title changes.
        /// </summary>
        public static readonly BindableProperty pTitle =
            BindableProperty.Create(propertyName: "Title",
            returnType: typeof(string),
            declaringType: typeof(Button_Content),
            defaultValue: "",
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: null);

        public string Title
        {
            get { return (string)GetValue(pTitle); }
            set { SetValue(pTitle, value); }
        }

        public static readonly BindableProperty pIcon_Start =
            BindableProperty.Create(propertyName: "Icon_Start",
            returnType: typeof(string),
            declaringType: typeof(Button_Content),
            defaultValue: "",
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: Icon_Start_Changed);

        public string Icon_Start
        {
            get { return (string)GetValue(pIcon_Start); }
            set { SetValue(pIcon_Start, value); }
        }

        public static readonly BindableProperty pIcon_End =
            BindableProperty.Create(propertyName: "Icon_End",
            returnType: typeof(string),
            declaringType: typeof(Button_Content),
            defaultValue: "",
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: Icon_End_Changed);

        public string Icon_End
        {
            get { return (string)GetValue(pIcon_End); }
            set { SetValue(pIcon_End, value); }
        }

        static void Type_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            var b = (Button_Content)bindable;

            b.ppType = (string)newValue;
            b.Type_Set();
        }

        static void Icon_Start_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            var b = (Button_Content)bindable;

            // Any non-empty or null value adds 15 units of right padding, separating the icon from
            // the title; setting it back to "" leaves that padding in place.
            if ((string)newValue != "")
                b.lbl_Icon_Start.Padding = new Thickness(0, 0, 15, 0);
        }

        static void Icon_End_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            var b = (Button_Content)bindable;

            // Mirrors the start icon: the 15-unit gap goes on the left, facing the title.
            if ((string)newValue != "")
                b.lbl_Icon_End.Padding = new Thickness(15, 0, 0, 0);
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so a value such as "primary" matches no branch and
        /// the labels keep their previous style classes.
        /// </summary>
        private void Type_Set()
        {
            if (ppType == "Primary")
            {
                lbl_Title.StyleClass = new[] { "Button_Content_Label_Primary" };
                lbl_Icon_Start.StyleClass = new[] { "Button_Content_Label_Primary" };
                lbl_Icon_End.StyleClass = new[] { "Button_Content_Label_Primary" };
            }
            else if (ppType == "Light")
            {
                lbl_Title.StyleClass = new[] { "Button_Content_Label_Light" };
                lbl_Icon_Start.StyleClass = new[] { "Button_Content_Label_Light" };
                lbl_Icon_End.StyleClass = new[] { "Button_Content_Label_Light" };
            }
            else if (ppType == "Dark")
            {
                lbl_Title.StyleClass = new[] { "Button_Content_Label_Dark" };
                lbl_Icon_Start.StyleClass = new[] { "Button_Content_Label_Dark" };
                lbl_Icon_End.StyleClass = new[] { "Button_Content_Label_Dark" };
            }
        }

        public async void Action_Tapped(object sender, EventArgs e)
        {
            // Runs synchronously and does nothing when no handler is attached.
            Action?.Invoke(sender, e);
        }
    }
}
