/*
 * Plays the video at the URL given to the constructor through the shared media player, starting
 * each time the page appears and stopping when it leaves the screen; the title goes to the
 * navigation bar control.
 */
using MediaManager;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.View
{
    /// <summary>
    /// Plays a video full screen through the media player while the page is shown.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class v_Player_Video : ContentPage
    {
        string pURL_Video;

        public v_Player_Video(string URL_Video, string Title)
        {
            InitializeComponent();

            pURL_Video = URL_Video;
            ctl_Navigation_Title.Title = Title;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Started here, not in the constructor, so playback begins only once the page is
            // shown.
            await CrossMediaManager.Current.Play(pURL_Video);
        }

        protected override async void OnDisappearing()
        {
            base.OnDisappearing();
            // Without this stop, playback would go on after the page has closed.
            await CrossMediaManager.Current.Stop();
        }
    }
}
