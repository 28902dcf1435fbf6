/*
 * A reusable Xamarin.Forms view, laid out by its XAML, that exposes an image URL and a title as
 * bindable string properties for a parent page to set or bind.
 */
namespace PellaTor.Control {
	using System;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;
	
	[global::Xamarin.Forms.Xaml.XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class Item_Gallery_Large : global::Xamarin.Forms.ContentView {

		/// <summary>
		/// Registered as "URL_Image" to match the wrapper property; it defaults to an empty string
		/// and binds one way unless a binding overrides that.
		/// </summary>
		public static readonly global::Xamarin.Forms.BindableProperty pURL_Image = global::Xamarin.Forms.BindableProperty.Create(propertyName: "URL_Image", returnType: typeof(global::System.String), declaringType: typeof(Item_Gallery_Large), defaultValue: "", defaultBindingMode: global::Xamarin.Forms.BindingMode.OneWay);
		public static readonly global::Xamarin.Forms.BindableProperty pTitle = global::Xamarin.Forms.BindableProperty.Create(propertyName: "Title", returnType: typeof(global::System.String), declaringType: typeof(Item_Gallery_Large), defaultValue: "", defaultBindingMode: global::Xamarin.Forms.BindingMode.OneWay);

        public Item_Gallery_Large()
			{
			// Loads the compiled XAML layout before the view is used.
			this.InitializeComponent ();
			}
		/// <summary>
		/// Both wrappers go through GetValue and SetValue, so code and XAML bindings share one
		/// stored value.
		/// </summary>
		public string URL_Image
		{
			get { return (string)GetValue(pURL_Image); }
			set { SetValue(pURL_Image, value); }
		}		
		
		public string Title
		{
			get { return (string)GetValue(pTitle); }
			set { SetValue(pTitle, value); }
		}
	}
}
