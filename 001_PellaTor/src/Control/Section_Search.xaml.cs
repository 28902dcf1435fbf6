/*
 * A content view with a bindable Text property that forwards calls to its two handler methods as
 * the public Action and TextChange events, so a host can react to them.
 */
using PellaTor.Translation;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace PellaTor.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Section_Search : ContentView
    {
        public Section_Search()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Registered as "Text" with an empty-string default, so an unset view reads "" rather than
        /// null.
        /// </summary>
        public static readonly BindableProperty pText = BindableProperty.Create("Text", typeof(string), typeof(Section_Search), "", BindingMode.OneWay);
        public string Text
        {
            get { return (string)GetValue(pText); }
            set { SetValue(pText, value); }
        }
        public event EventHandler Action;
        public async void Action_Tapped(object sender, EventArgs e)
        {
            // Passes the original sender on, not this view, and raises nothing when no handler is
            // attached.
            Action?.Invoke(sender, e);
        }
        public event EventHandler<TextChangedEventArgs> TextChange;
        private async void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextChange?.Invoke(sender, e);
        }
    }
}
