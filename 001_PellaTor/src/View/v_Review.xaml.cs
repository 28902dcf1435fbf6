/*
 * Code-behind for a compiled Xamarin.Forms XAML page whose constructor only loads its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class v_Review : ContentPage
    {
        public v_Review()
        {
            InitializeComponent();
        }
    }
}
