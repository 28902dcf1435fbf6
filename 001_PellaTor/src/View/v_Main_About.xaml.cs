/*
 * Code-behind for a XAML-compiled Xamarin.Forms page whose constructor only loads its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class v_Main_About : ContentPage
    {
        public v_Main_About()
        {
            InitializeComponent();
        }
    }
}
