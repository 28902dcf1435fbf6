/*
 * Code-behind for a Xamarin.Forms master-detail page whose constructor builds the page from its
 * compiled XAML.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class v_App_Main : MasterDetailPage
    {
        public v_App_Main()
        {
            // Creates the XAML-declared controls and attaches their handlers, such as
            // ListView_ItemSelected.
            InitializeComponent();
           

        }
        private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
      
        }

      
    }
}
