/*
 * Shows a message popup from five strings: type, icon, title and message go to ctl_Message, while
 * type and the button caption go to ctl_Button. Tapping the button closes every open popup.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;

namespace PellaTor.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class v_PopUp_Message : PopupPage
    {
        string pType;
        string pIcon;
        string pTitle;
        string pMessage;
        string pButton;

        public v_PopUp_Message(string Type, string Icon, string Title, string Message, string Button)
        {
            InitializeComponent();

            // Must run after InitializeComponent, which creates ctl_Message and ctl_Button.
            Configuration(Type, Icon, Title, Message, Button);
        }

        private void Configuration(string Type, string Icon, string Title, string Message, string Button)
        {
            ctl_Message.Type = Type;
            ctl_Message.Icon = Icon;
            ctl_Message.Title = Title;
            ctl_Message.Message = Message;

            ctl_Button.Type = Type;
            ctl_Button.Title = Button;
        }

        async void Button_Tapped(object sender, EventArgs e)
        {
            // PopAllAsync clears the whole popup stack, so any popup beneath this one closes too.
            await PopupNavigation.PopAllAsync();
        }
    }
}
