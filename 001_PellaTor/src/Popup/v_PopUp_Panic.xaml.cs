using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class v_PopUp_Panic : PopupPage
    {
        /// <summary>
        /// Holds Total + 1, so Total 5 shows 6 down to 0 over six seconds.
        /// </summary>
        private int pTotal;
        private TaskCompletionSource<bool> pPopUp_Response;

        /// <summary>
        /// Awaited by the opener: true when the countdown runs out, false when the user cancels.
        /// </summary>
        public Task<bool> PopUp_Response
        {
            get { return pPopUp_Response.Task; }
        }

        public v_PopUp_Panic(int Total)
        {
            InitializeComponent();
            Configuration(Total);
            // Not awaited, so the countdown runs on its own after the constructor returns.
            Counter();
        }

        // Define Variable List
        private void Configuration(int Total)
        {
            // Define the maximum reductions of the message counter
            pTotal = Total + 1;

            // Define the properties to send the response of the View
            pPopUp_Response = new TaskCompletionSource<bool>();

            // Define the value of close PopUpPage when click in the surroundings elements
            CloseWhenBackgroundIsClicked = false;
        }

        // Define response
        private void Response_Set(bool pResponse)
        {
            // Cancel and timeout can both arrive, and the first one wins; a second SetResult would
            // throw.
            if (!PopUp_Response.IsCompleted)
            {
                pPopUp_Response.SetResult(pResponse);
            }
        }

        // Define the counter for automatic panic alert responses
        private async Task Counter()
        {
            int pCurrent = pTotal;

            // Set Current message
            ctl_Message_Counter.Counter = pCurrent.ToString();

            // A cancel is only seen after the current one-second delay ends.
            while (pCurrent > 0 && !PopUp_Response.IsCompleted)
            {
                // Waits one second
                await Task.Delay(1000);
                // Reduce the counter
                pCurrent--;
                // Set Current message
                ctl_Message_Counter.Counter = pCurrent.ToString();

            }

            if (PopUp_Response.IsCompleted)
            {
                return;
            }

            Response_Set(true);
            // PopAllAsync closes every open popup, not just this one.
            await PopupNavigation.PopAllAsync(true);
        }

        // Define the Cancel_Tapped
        private async void Cancel_Tapped(object sender, EventArgs e)
        {
            // Set the response to false
            Response_Set(false);
            await PopupNavigation.PopAllAsync(true);
        }
    }
}
