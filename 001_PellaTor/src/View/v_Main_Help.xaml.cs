/*
 * Code-behind for a Xamarin.Forms page whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class v_Main_Help : ContentPage
    {
        public v_Main_Help()
        {
            // Builds the controls declared in XAML; it must run before code uses them.
            InitializeComponent();
        }
    }
}
