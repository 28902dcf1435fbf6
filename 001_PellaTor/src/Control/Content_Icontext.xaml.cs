/*
 * Defines a Xamarin.Forms content view with three two-way bindable string properties: Type, Icon
 * and Text. Setting Type runs Type_Changed, which stores the new value in ppType and calls
 * Type_Set to restyle the two labels from the XAML together. Icon and Text have no change
 * callbacks here.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Content_Icontext : ContentView
    {
        /// <summary>
        /// Copy of the current Type value. Only Type_Changed writes it, and Type_Set reads it.
        /// </summary>
        private string ppType;

        /// <summary>
        /// This is the only property here with a change callback. Its empty default matches neither
        /// "Light" nor "Dark", so the labels keep their XAML styling until Type is set.
        /// </summary>
        public static readonly BindableProperty pType = BindableProperty.Create(
                                              propertyName: "Type",
                                              returnType: typeof(string),
                                              declaringType: typeof(Content_Icontext),
                                              defaultValue: string.Empty,
                                              defaultBindingMode: BindingMode.TwoWay,
                                              propertyChanged: Type_Changed);

        public static readonly BindableProperty pIcon = BindableProperty.Create(
                                              propertyName: "Icon",
                                              returnType: typeof(string),
                                              declaringType: typeof(Content_Icontext),
                                              defaultValue: "",
                                              defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty pText = BindableProperty.Create(
                                              propertyName: "Text",
                                              returnType: typeof(string),
                                              declaringType: typeof(Content_Icontext),
                                              defaultValue: "",
                                              defaultBindingMode: BindingMode.TwoWay);

        public Content_Icontext()
        {
            // Creates lbl_Icon and lbl_Text, which Type_Set uses.
            InitializeComponent();
        }

        public string Type
        {
            set { SetValue(pType, value); }
            get { return (string)GetValue(pType); }

        }

        public string Icon
        {
            set { SetValue(pIcon, value); }
            get { return (string)GetValue(pIcon); }
        }

        public string Text
        {
            set { SetValue(pText, value); }
            get { return (string)GetValue(pText); }
        }

        private static void Type_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            // The cast cannot fail, because the property is registered on Content_Icontext.
            Content_Icontext control = (Content_Icontext)bindable;
            control.ppType = (string)newValue;
            control.Type_Set();
        }

        private void Type_Set()
        {
            // The match is exact and case-sensitive. A value such as "light" or "Blue" leaves the
            // labels' current style classes unchanged instead of clearing them.
            if (ppType == "Light")
            {
                lbl_Icon.StyleClass = new string[] { "Content_Icontext_Label_Light" };
                lbl_Text.StyleClass = new string[] { "Content_Icontext_Label_Light" };
            }
            else if (ppType == "Dark")
            {
                lbl_Icon.StyleClass = new string[] { "Content_Icontext_Label_Dark" };
                lbl_Text.StyleClass = new string[] { "Content_Icontext_Label_Dark" };
            }
        }
    }
}
