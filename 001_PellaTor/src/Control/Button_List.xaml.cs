/*
 * Reusable view exposing bindable Title and Icon strings, both empty by default, and an Action
 * event that Action_Tapped raises by passing on the tap's sender and arguments.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PellaTor.Control;

namespace PellaTor.Control
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Button_List : ContentView
	{
        /// <summary>
        /// Registered under the name "Title", which bindings and styles must use; the Title
        /// property below reads and writes through this field.
        /// </summary>
        public static readonly BindableProperty pTitle = BindableProperty.Create(propertyName: "Title", returnType: typeof(String), declaringType: typeof(Button_List), defaultValue: "");
        public static readonly BindableProperty pIcon = BindableProperty.Create(propertyName: "Icon", returnType: typeof(String), declaringType: typeof(Button_List), defaultValue: "");

        public event EventHandler Action;
        public String Title
        {
            get { return (string)GetValue(pTitle); }
            set { SetValue(pTitle, value); }
        }
        public String Icon
        {
            get { return (string)GetValue(pIcon); }
            set { SetValue(pIcon, value); }
        }

        public Button_List()
		{
			InitializeComponent ();
		}
        /// <summary>
        /// Subscribers receive the tapped element as sender, not this view; with no subscribers
        /// nothing happens.
        /// </summary>
        public async void Action_Tapped(object sender, EventArgs e)
        {
            Action?.Invoke(sender, e);
        }
    }
}
