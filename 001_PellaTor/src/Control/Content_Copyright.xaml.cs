/*
 * Shows a translated caption followed by the configured app version in a reusable view's label,
 * set once when the view is built.
 */
using PellaTor.Class;
using PellaTor.Translation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Content_Copyright : ContentView
    {
        c_Function oFunction;
        public Content_Copyright()
        {
            InitializeComponent();
            oFunction = new c_Function();

            // This must run after InitializeComponent, which creates lbl_Version from the XAML.
            lbl_Version.Text = oFunction.GetTranslation("Copyright_Version") + c_Config.AppVersion;
        }
    }
} 
