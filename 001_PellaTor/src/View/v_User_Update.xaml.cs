using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.View
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class v_User_Update : ContentPage
	{
		public v_User_Update ()
		{
			// Builds the XAML page; the named Form_Entry fields stay null until then.
			InitializeComponent ();
		}
	}
}
