/*
 * Builds the app shell: it shows a splash page inside a navigation stack, creates the shared
 * c_Radar instance and registers the Syncfusion license at startup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.Licensing;
using PellaTor.Class;

namespace PellaTor
{
    public partial class App : Application
    {
        public static int StatusBarHeight { get; set; }

        public static c_Radar oRadar { get; set; }

        public static bool Redirected { get; set; }

        public App()
        {
            InitializeComponent();

            // Wrapping the splash page in a NavigationPage gives the app a stack that later pages
            // can be pushed onto.
            MainPage = new NavigationPage(new View.v_Main_Splash());

            oRadar = new c_Radar();

            SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
