/*
 * A Xamarin.Forms content view that exposes a label, placeholder, text, keyboard, password flag
 * and error flag as bindable properties. Only the error flag has a change callback. That callback
 * copies the new value into a private field and then restyles the frame, label and entry by
 * swapping their style classes between error and normal variants. The constructor loads the XAML
 * before it applies the initial styling.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Form_Entry : ContentView
    {
        /// <summary>
        /// All six properties default to two-way binding, so a bound source is updated when the
        /// view changes the value.
        /// </summary>
        public static readonly BindableProperty pLabel = BindableProperty.Create(propertyName: "Label", returnType: typeof(string), declaringType: typeof(Form_Entry), defaultValue: "", defaultBindingMode: BindingMode.TwoWay);
        public static readonly BindableProperty pPlaceHolder = BindableProperty.Create(propertyName: "PlaceHolder", returnType: typeof(string), declaringType: typeof(Form_Entry), defaultValue: "", defaultBindingMode: BindingMode.TwoWay);
        public static readonly BindableProperty pError = BindableProperty.Create(propertyName: "Error", returnType: typeof(bool), declaringType: typeof(Form_Entry), defaultValue: false, defaultBindingMode: BindingMode.TwoWay, propertyChanged: Error_Changed);
        public static readonly BindableProperty pText = BindableProperty.Create(propertyName: "Text", returnType: typeof(string), declaringType: typeof(Form_Entry), defaultValue: "", defaultBindingMode: BindingMode.TwoWay);
        public static readonly BindableProperty pKeyboard = BindableProperty.Create(propertyName: "Keyboard", returnType: typeof(Keyboard), declaringType: typeof(Form_Entry), defaultValue: Keyboard.Plain, defaultBindingMode: BindingMode.TwoWay);
        public static readonly BindableProperty pPassword = BindableProperty.Create(propertyName: "Password", returnType: typeof(bool), declaringType: typeof(Form_Entry), defaultValue: false, defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Copy of the Error property that Error_Set reads. It starts false, so the constructor
        /// applies the normal styles.
        /// </summary>
        bool ppError;

        public Form_Entry()
        {
            // Must run first, because Error_Set touches Entry_Frame, Entry_Label and Entry_Entry,
            // which are assigned by InitializeComponent.
            InitializeComponent();
            Error_Set();
        }
        public string Label { get { return (string)GetValue(pLabel); } set { SetValue(pLabel, value); } }
        public string PlaceHolder { get { return (string)GetValue(pPlaceHolder); } set { SetValue(pPlaceHolder, value); } }
        public bool Error { get { return (bool)GetValue(pError); } set { SetValue(pError, value); } }
        public string Text { get { return (string)GetValue(pText); } set { SetValue(pText, value); } }
        public Keyboard Keyboard { get { return (Keyboard)GetValue(pKeyboard); } set { SetValue(pKeyboard, value); } }
        public bool Password { get { return (bool)GetValue(pPassword); } set { SetValue(pPassword, value); } }

        /// <summary>
        /// Runs only when Error's value actually changes, so setting false on a new control skips
        /// it. The constructor has already applied the normal styles in that case.
        /// </summary>
        static void Error_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            var myControl = (Form_Entry)bindable;
            myControl.ppError = (bool)newValue;
            myControl.Error_Set();
        }

        /// <summary>
        /// Replaces each element's whole StyleClass list rather than adding to it, so error and
        /// normal classes never stack.
        /// </summary>
        void Error_Set()
        {
            if (ppError)
            {
                Entry_Frame.StyleClass = new string[] { "Form_Entry_Frame_Error" };
                Entry_Label.StyleClass = new string[] { "Form_Entry_Label_Error" };
                Entry_Entry.StyleClass = new string[] { "Form_Entry_Entry_Error" };
            }
            else
            {
                Entry_Frame.StyleClass = new string[] { "Form_Entry_Frame_Normal" };
                Entry_Label.StyleClass = new string[] { "Form_Entry_Label_Normal" };
                Entry_Entry.StyleClass = new string[] { "Form_Entry_Entry_Normal" };
            }
        }
    }
}
