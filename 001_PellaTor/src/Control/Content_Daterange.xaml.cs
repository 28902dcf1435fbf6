/*
 * A Xamarin.Forms view whose XAML is compiled at build time, exposing two bindable string
 * properties, Date_Start and Date_End, each defaulting to empty, for pages to bind dates to.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Content_Daterange : ContentView
    {
        public Content_Daterange()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The registered names match the wrapper properties below so XAML bindings resolve to
        /// these fields.
        /// </summary>
        public static readonly BindableProperty pDate_Start = BindableProperty.Create("Date_Start", typeof(string), typeof(Content_Daterange), "");
        public static readonly BindableProperty pDate_End = BindableProperty.Create("Date_End", typeof(string), typeof(Content_Daterange), "");

        public string Date_Start
        {
            // Values live in the bindable-property store, not a backing field, so bindings see
            // every change.
            get { return (string)GetValue(pDate_Start); }
            set { SetValue(pDate_Start, value); }
        }

        public string Date_End
        {
            get { return (string)GetValue(pDate_End); }
            set { SetValue(pDate_End, value); }
        }
    }
}
