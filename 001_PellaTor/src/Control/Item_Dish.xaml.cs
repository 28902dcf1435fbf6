/*
 * Presents one dish as a Xamarin.Forms view whose values arrive through bindable properties. Id,
 * Title, Description and URL_Image have no change callback here and simply hold their values on
 * the view. Currency, Price and Legend each forward every new value into the nested ctl_Price
 * control. Id's callback also copies the number into a private field.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Item_Dish : ContentView
    {
        /// <summary>
        /// Defaults to 0. Setting Id to 0 therefore raises no change, so ppId keeps its initial 0
        /// without the callback running.
        /// </summary>
        public static readonly BindableProperty
        pId = BindableProperty.Create("Id", typeof(int), typeof(Item_Dish), 0, propertyChanged: Id_Changed);
        public static readonly BindableProperty
        pTitle = BindableProperty.Create("Title", typeof(string), typeof(Item_Dish), string.Empty);
        public static readonly BindableProperty
        pDescription = BindableProperty.Create("Description", typeof(string), typeof(Item_Dish), string.Empty);
        public static readonly BindableProperty
        pURL_Image = BindableProperty.Create("URL_Image", typeof(string), typeof(Item_Dish), string.Empty);
        public static readonly BindableProperty
        pCurrency = BindableProperty.Create("Currency", typeof(string), typeof(Item_Dish), null, propertyChanged: Currency_Changed);
        public static readonly BindableProperty
        pPrice = BindableProperty.Create("Price", typeof(string), typeof(Item_Dish), null, propertyChanged: Price_Changed);
        public static readonly BindableProperty
        pLegend = BindableProperty.Create("Legend", typeof(string), typeof(Item_Dish), null, propertyChanged: Legend_Changed);

        private int ppId;

        public Item_Dish()
        {
            // Builds the XAML tree, including ctl_Price. The change callbacks below dereference
            // ctl_Price, so they rely on this having run first.
            this.InitializeComponent();
        }

        public int Id
        {
            get { return (int)GetValue(pId); }
            set { SetValue(pId, value); }
        }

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

        public string Currency
        {
            get { return (string)GetValue(pCurrency); }
            set { SetValue(pCurrency, value); }
        }

        public string Price
        {
            get { return (string)GetValue(pPrice); }
            set { SetValue(pPrice, value); }
        }

        public string Legend
        {
            get { return (string)GetValue(pLegend); }
            set { SetValue(pLegend, value); }
        }

        private static void Id_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            Item_Dish c = (Item_Dish)bindable;
            // The property is declared as int, so newValue arrives as a boxed int and unboxes
            // directly.
            c.ppId = (int)newValue;
        }

        private static void Currency_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            Item_Dish c = (Item_Dish)bindable;
            // Forwards the value unchanged, null included. Price_Changed and Legend_Changed follow
            // the same pattern for their own properties.
            c.ctl_Price.Currency = (string)newValue;
        }

        private static void Price_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            Item_Dish c = (Item_Dish)bindable;
            c.ctl_Price.Price = (string)newValue;
        }

        private static void Legend_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            Item_Dish c = (Item_Dish)bindable;
            c.ctl_Price.Legend = (string)newValue;
        }

        public async void Action_Tapped(object sender, EventArgs e)
        {
        }
    }
}
