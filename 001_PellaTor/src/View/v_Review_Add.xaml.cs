/*
 * Code-behind for a compiled Xamarin.Forms XAML page; its constructor only builds the elements
 * declared in markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class v_Review_Add : ContentPage
    {
        public v_Review_Add()
        {
            InitializeComponent();
        }
    }
}
