/*
 * A Xamarin.Forms view that shows a price through three labels and restyles them according to a
 * Type string. The four bindable string properties default to an empty string and bind two-way.
 * Setting Type from code or from a binding raises Type_Changed. That callback stores the new
 * string in ppType and calls Type_Set, which gives each label a style class. Only "Light", "Dark",
 * "Hotel" and "Restaurant" change the style classes. Any other value leaves the labels as they
 * were.
 */
namespace PellaTor.Control {
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class Content_Price : global::Xamarin.Forms.ContentView {
        
        /// <summary>
        /// Holds the last Type value passed to Type_Changed. Type_Set reads this copy rather than
        /// the bindable property.
        /// </summary>
        private string ppType;
        
        public Content_Price() {
            // Builds the children declared in XAML, including lbl_Currency, lbl_Price and
            // lbl_Legend, which Type_Set writes to.
            this.InitializeComponent();
        }
        
        public string Type {
            get {
                return ((string)(base.GetValue(pType)));
            }
            set {
                base.SetValue(pType, value);
            }
        }
        
        public string Currency {
            get {
                return ((string)(base.GetValue(pCurrency)));
            }
            set {
                base.SetValue(pCurrency, value);
            }
        }
        
        public string Price {
            get {
                return ((string)(base.GetValue(pPrice)));
            }
            set {
                base.SetValue(pPrice, value);
            }
        }
        
        public string Legend {
            get {
                return ((string)(base.GetValue(pLegend)));
            }
            set {
                base.SetValue(pLegend, value);
            }
        }
        
        /// <summary>
        /// Only Type registers a change callback, so Currency, Price and Legend are stored here
        /// with no further reaction. Xamarin calls the callback only when the value actually
        /// changes, so setting Type to its current value does not reapply styles.
        /// </summary>
        public static readonly global::Xamarin.Forms.BindableProperty pType = global::Xamarin.Forms.BindableProperty.Create("Type", typeof(string), typeof(Content_Price), string.Empty, global::Xamarin.Forms.BindingMode.TwoWay, null, new global::Xamarin.Forms.BindableProperty.BindingPropertyChangedDelegate(Type_Changed), null, null, null);
        
        public static readonly global::Xamarin.Forms.BindableProperty pCurrency = global::Xamarin.Forms.BindableProperty.Create("Currency", typeof(string), typeof(Content_Price), string.Empty, global::Xamarin.Forms.BindingMode.TwoWay, null, null, null, null, null);
        
        public static readonly global::Xamarin.Forms.BindableProperty pPrice = global::Xamarin.Forms.BindableProperty.Create("Price", typeof(string), typeof(Content_Price), string.Empty, global::Xamarin.Forms.BindingMode.TwoWay, null, null, null, null, null);
        
        public static readonly global::Xamarin.Forms.BindableProperty pLegend = global::Xamarin.Forms.BindableProperty.Create("Legend", typeof(string), typeof(Content_Price), string.Empty, global::Xamarin.Forms.BindingMode.TwoWay, null, null, null, null, null);
        
        private static void Type_Changed(global::Xamarin.Forms.BindableObject bindable, object oldValue, object newValue) {
            // The cast holds because the property is registered on Content_Price, so only
            // instances of this view raise the callback.
            Content_Price control = ((Content_Price)(bindable));
            control.ppType = ((string)(newValue));
            control.Type_Set();
        }
        
        private void Type_Set() {
            // The comparisons are exact and case-sensitive, so "light" matches no branch. Light
            // and Dark give the legend its own class, while Hotel and Restaurant reuse one class
            // for all three labels.
            if ((this.ppType == "Light")) {
                this.lbl_Currency.StyleClass = new string[] {
                        "Content_Price_Light"};
                this.lbl_Price.StyleClass = new string[] {
                        "Content_Price_Light"};
                this.lbl_Legend.StyleClass = new string[] {
                        "Content_Price_Legend_Light"};
            }
            else {
                if ((this.ppType == "Dark")) {
                    this.lbl_Currency.StyleClass = new string[] {
                            "Content_Price_Dark"};
                    this.lbl_Price.StyleClass = new string[] {
                            "Content_Price_Dark"};
                    this.lbl_Legend.StyleClass = new string[] {
                            "Content_Price_Legend_Dark"};
                }
                else {
                    if ((this.ppType == "Hotel")) {
                        this.lbl_Currency.StyleClass = new string[] {
                                "Content_Price_Hotel"};
                        this.lbl_Price.StyleClass = new string[] {
                                "Content_Price_Hotel"};
                        this.lbl_Legend.StyleClass = new string[] {
                                "Content_Price_Hotel"};
                    }
                    else {
                        // When no branch matches, including a null or empty Type, no StyleClass is
                        // assigned and the earlier styles stay in place.
                        if ((this.ppType == "Restaurant")) {
                            this.lbl_Currency.StyleClass = new string[] {
                                    "Content_Price_Restaurant"};
                            this.lbl_Price.StyleClass = new string[] {
                                    "Content_Price_Restaurant"};
                            this.lbl_Legend.StyleClass = new string[] {
                                    "Content_Price_Restaurant"};
                        }
                    }
                }
            }
        }
    }
}
