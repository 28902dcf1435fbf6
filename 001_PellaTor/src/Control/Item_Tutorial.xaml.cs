/*
 * A tutorial item view exposing three bindable strings (title, description, image URL), each
 * stored through GetValue/SetValue on a static BindableProperty so callers can set or data-bind
 * them.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Item_Tutorial : ContentView
    {
        /// <summary>
        /// Each property defaults to an empty string, so the getters return "" rather than null
        /// until a value is set.
        /// </summary>
        public static readonly BindableProperty pTitle = BindableProperty.Create("Title", typeof(string), typeof(Item_Tutorial), "");
        public static readonly BindableProperty pDescription = BindableProperty.Create("Description", typeof(string), typeof(Item_Tutorial), "");
        public static readonly BindableProperty pURL_Image = BindableProperty.Create("URL_Image", typeof(string), typeof(Item_Tutorial), "");

        public string Title
        {
            get { return (string)GetValue(pTitle); }
            set { SetValue(pTitle, value); }
        }
        public string Description
        {
            get { return (string)GetValue(pDescription); }
            set { SetValue(pDescription, value); }
        }
        public string URL_Image
        {
            get { return (string)GetValue(pURL_Image); }
            set { SetValue(pURL_Image, value); }
        }
        public Item_Tutorial()
        {
            // Builds the XAML-compiled content of the view.
            InitializeComponent();
        }
    }
}
