/*
 * Reusable Xamarin.Forms view that forwards a tap to whoever subscribes to its Action event.
 */
using PellaTor.Control;

using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.Control {

    [XamlCompilation( XamlCompilationOptions.Compile )]
    public partial class Menu_Float_Button_VW : ContentView {

        public event EventHandler Action;

        public Menu_Float_Button_VW() {
            InitializeComponent();
        }

        private async void Action_Tapped(object sender, EventArgs e) {
            // Passes the tap's own sender and arguments on; with no subscribers, nothing happens.
            Action?.Invoke( sender, e );
        }
    }
}
