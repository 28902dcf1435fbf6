/*
 * Shows a loading popup whose write-only Title and Message setters pass text on to the
 * Message_Loading element created from XAML.
 */
using Rg.Plugins.Popup.Pages;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class v_PopUp_Loading : PopupPage
    {
        public string Title { set { Message_Loading.Title = value; } }
        public string Message { set { Message_Loading.Message = value; } }

        public v_PopUp_Loading()
        {
            InitializeComponent();
            // Background taps are ignored, so the popup stays open until code removes it.
            CloseWhenBackgroundIsClicked = false;
        }
    }
}
