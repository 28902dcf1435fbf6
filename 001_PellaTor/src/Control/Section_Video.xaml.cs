/*
 * Shows an image with a button that opens a video page, driven by three bindable string
 * properties. Each property's change callback copies the new value into a private field. Image and
 * video changes then refresh the image source or the button's visibility, while the title is only
 * stored until a video is opened. The constructor hides the button, because no video address is
 * stored yet.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Section_Video : ContentView
    {
        public static readonly BindableProperty pURL_Image = BindableProperty.Create("URL_Image", typeof(string), typeof(Section_Video), string.Empty, propertyChanged: URL_Image_Changed, defaultBindingMode: BindingMode.OneWay);
        public string URL_Image { get { return (string)GetValue(pURL_Image); } set { SetValue(pURL_Image, value); } }
        public static readonly BindableProperty pURL_Video = BindableProperty.Create("URL_Video", typeof(string), typeof(Section_Video), string.Empty, propertyChanged: URL_Video_Changed, defaultBindingMode: BindingMode.OneWay);

        public string URL_Video { get { return (string)GetValue(pURL_Video); } set { SetValue(pURL_Video, value); } }
        public static readonly BindableProperty pTitle = BindableProperty.Create("Title", typeof(string), typeof(Section_Video), string.Empty, propertyChanged: Title_Changed, defaultBindingMode: BindingMode.OneWay);
        public string Title { get { return (string)GetValue(pTitle); } set { SetValue(pTitle, value); } }

        private string ppURL_Image;
        private string ppURL_Video;
        private string ppTitle;

        private static void URL_Image_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            Section_Video oSection_Video = (Section_Video)bindable;
            oSection_Video.ppURL_Image = (string)newValue;
            oSection_Video.Image_Set();

        }
        private static void URL_Video_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            Section_Video oSection_Video = (Section_Video)bindable;
            oSection_Video.ppURL_Video = (string)newValue;
            oSection_Video.Video_Set();
        }
        private static void Title_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            Section_Video oSection_Video = (Section_Video)bindable;
            // Nothing on screen changes here; the stored title is read only when the player page
            // is built.
            oSection_Video.ppTitle = (string)newValue;
        }
        public Section_Video()
        {
            InitializeComponent();
            Video_Set();
        }
        private void Image_Set()
        {
            img_Video.Source = ppURL_Image;

        }
        private void Video_Set()
        {
            // Addresses shorter than three characters are rejected first, because the Substring
            // call below would throw on them.
            if (ppURL_Video == null || ppURL_Video.Length < 3)
            {
                btn_Video.IsVisible = false;
            }
            else
            {
                // Only the last three characters are compared, ignoring case, so "clip.MP4" gives
                // "mp4" and shows the button, while "clip.mov" hides it.
                if (ppURL_Video.Substring(ppURL_Video.Length - 3, 3).ToLower() == "mp4")
                {
                    btn_Video.IsVisible = true;
                }
                else
                {
                    btn_Video.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// Reads the stored fields when clicked, so the player gets the latest bound address and
        /// title, then pushes the player page onto this view's navigation stack.
        /// </summary>
        private async void Video_Open(object sender, EventArgs args)
        {
            PellaTor.View.v_Player_Video oPlayer_Video = new PellaTor.View.v_Player_Video(ppURL_Video, ppTitle);
            await Navigation.PushAsync(oPlayer_Video);
        }
    }
}
