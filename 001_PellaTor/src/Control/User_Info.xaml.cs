/*
 * A header view that exposes a title, a subtitle and an image URL as bindable properties, pads its
 * top by the status bar height, and opens a v_User_Update page on tap. Setting the image URL
 * copies it into a private field through the change callback.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PellaTor.View;

namespace PellaTor.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class User_Info : ContentView
    {
        public static readonly BindableProperty pTitle =
            BindableProperty.Create("Title", typeof(string), typeof(User_Info), "");
        public static readonly BindableProperty pSubtitle =
            BindableProperty.Create("Subtitle", typeof(string), typeof(User_Info), "");
        /// <summary>
        /// Only this property has a change callback, so each new URL_Image value is copied into
        /// ppURL_Image before Image_Set runs.
        /// </summary>
        public static readonly BindableProperty pURL_Image =
            BindableProperty.Create("URL_Image", typeof(string), typeof(User_Info), "", propertyChanged: URL_Image_Changed);

        public string Title
        {
            get { return (string)GetValue(pTitle); }
            set { SetValue(pTitle, value); }
        }

        public string Subtitle
        {
            get { return (string)GetValue(pSubtitle); }
            set { SetValue(pSubtitle, value); }
        }

        public string URL_Image
        {
            get { return (string)GetValue(pURL_Image); }
            set { SetValue(pURL_Image, value); }
        }

        private static void URL_Image_Changed(BindableObject bindable, Object oldValue, Object newValue)
        {
            // The cast holds because the property is registered with User_Info as its owner type.
            User_Info User_Info_Control = (User_Info)bindable;
            User_Info_Control.ppURL_Image = (string)newValue;
            User_Info_Control.Image_Set();
        }

        /// <summary>
        /// Starts as null, since it has no initializer.
        /// </summary>
        string ppURL_Image;

        public User_Info()
        {
            InitializeComponent();

            // App.StatusBarHeight is read once here, so later changes to it don't resize Spacer.
            Spacer.HeightRequest = App.StatusBarHeight;
        }

        void Image_Set()
        {
            if (ppURL_Image == "") return;
        }

        async void User_Update_Tapped(System.Object sender, System.EventArgs e)
        {
            // Each tap pushes a fresh v_User_Update page, so repeated taps stack repeated pages.
            await Navigation.PushAsync(new v_User_Update ());
        }
    }
}
