/*
 * Shows a duration, a distance and a travel-mode icon as a Xamarin.Forms view, and passes taps on
 * to subscribers. The three string properties are bindable and two-way by default, with an empty
 * string as default. Setting Icon runs a change callback that stores the value and swaps the
 * label's glyph.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Content_Distance : ContentView
    {
        string ppType, ppIcon;
        public Content_Distance()
        {
            InitializeComponent();
        }

        public event EventHandler Action;

        public string Duration
        {
            get { return (string)GetValue(pDuration); }
            set { SetValue(pDuration, value); }
        }
        public static readonly BindableProperty pDuration =
            BindableProperty.Create("Duration", typeof(string), typeof(Content_Distance), "", BindingMode.TwoWay, null);
        public string Distance
        {
            get { return (string)GetValue(pDistance); }
            set { SetValue(pDistance, value); }
        }
        public static readonly BindableProperty pDistance =
            BindableProperty.Create("Distance", typeof(string), typeof(Content_Distance), "", BindingMode.TwoWay, null);

        public string Icon
        {
            get { return (string)GetValue(pIcon); }
            set { SetValue(pIcon, value); }
        }
        public static readonly BindableProperty pIcon =
            BindableProperty.Create("Icon", typeof(string), typeof(Content_Distance), "", BindingMode.TwoWay, propertyChanged: Icon_Changed);
        /// <summary>
        /// The callback is static, so it casts the bindable back to this view to reach its instance
        /// state.
        /// </summary>
        static void Icon_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            var layout = (Content_Distance)bindable;
            layout.ppIcon = (string)newValue;
            layout.Icon_Set();
        }
        void Icon_Set()
        {
            // Only "driving" and "walking" change the label; any other value, including null or
            // empty, leaves the previous glyph in place.
            switch (ppIcon)
            {
                case "driving":
                    lbl_Icon.Text = "\uf1b9";
                    break;
                case "walking":
                    lbl_Icon.Text = "\uf183";
                    break;
            }
        }

        async private void Action_Tapped(object sender, EventArgs e)
        {
            // Passes the tapped element as sender; with no subscriber nothing happens.
            Action?.Invoke(sender, e);
        }
    }
}
