using PellaTor.Class;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class v_Main_Splash : ContentPage
    {
        //Class Services
        c_Function oFunction = new c_Function();
        c_User oUser = new c_User();
        c_Message oMessage = new c_Message();
        public v_Main_Splash()
        {
            InitializeComponent();
            Configuration();
        }
        //When the page appears
        protected override void OnAppearing()
        {
            base.OnAppearing();
            Splash_Show();
        }
        //Configuraciones Generales de la APP.
        private async void Configuration()
        {
            try
            {
                // Only checks the media player; the tracker is stopped only when audio was
                // playing, so a running tracker with no audio keeps running.
                if (MediaManager.CrossMediaManager.Current.State == MediaManager.Player.MediaPlayerState.Playing)
                {
                    // Stop the player before the tracker so audio from a previous session does not
                    // continue over the splash.
                    await MediaManager.CrossMediaManager.Current.Stop();
                    if (App.oRadar.Running == true) { await App.oRadar.FullStop(); }
                }
                // Tables are created here so the session lookup below has local storage to read
                // from.
                oFunction.CreateAllTables();
            }
            catch (System.Exception ex)
            {
                await oMessage.Message_Error(ex);
            }
        }
        //Splash
        private async void Splash_Show()
        {
            // Any failure in the animation is swallowed, so navigation never happens and the
            // splash stays on screen.
            try
            {
                //Muestra el GIF de carga
                Splash_Logo.Source = "Logo_Splash.gif";
                //Espera
                await System.Threading.Tasks.Task.Delay(3000);
                //Animacion FadeOut
                await Splash_Logo.FadeTo(0, 500, Easing.CubicInOut);
                // Extra pause after the fade so the page switch happens on a blank screen.
                await System.Threading.Tasks.Task.Delay(1000);
                // Not awaited; runs as async void, so its errors are handled inside
                // Session_Validate.
                Session_Validate();                                  
            }
            catch (System.Exception)
            {

            }
        }        
        //Validacion del token de inicio de sesion
        private async void Session_Validate()
        {
            try
            {
                //Consulta la informarcion del usuario
                oUser.Local_GetAll();
                //Si el dato es diferente de nulo
                if (oUser!=null)
                {
                    // An empty token means no saved session and leads to the login page.
                    if(oUser.Token != "")
                    {
                        //LLama la pagina de Usuario Welcome                        
                        await oFunction.ShowViewinRoot(this.Navigation, new View.v_Main_Welcome());
                    }else
                    {
                        //LLama la pagina de Usuario Login                        
                        await oFunction.ShowViewinRoot(this.Navigation, new View.v_User_Login());
                    }
                }
                else
                {
                    //LLama la pagina de Usuario Login                    
                    await oFunction.ShowViewinRoot(this.Navigation, new View.v_User_Login());
                }
            }
            catch (System.Exception ex)
            {
                
                // Failures while reading the user or navigating are reported to the user instead
                // of being ignored.
                await oMessage.Message_Error(ex);
            }
        }
        
    }
}
