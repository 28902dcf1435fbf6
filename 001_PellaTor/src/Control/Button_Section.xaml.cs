/*
 * A Xamarin.Forms content view that works as a tappable section button with a title, start and end
 * icons, and a style variant. The variant comes from the bindable Type property, whose change
 * callback caches the new value and restyles the container stack and its three labels. Taps reach
 * Action_Tapped, which passes them on to the Action event.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.Control
{
    [XamlCompilation( XamlCompilationOptions.Compile )]
    public partial class Button_Section : ContentView
    {
        /// <summary>
        /// Type is the only one of the four bindable properties with a change callback, so only it
        /// triggers restyling.
        /// </summary>
        public static readonly BindableProperty pType = BindableProperty.Create( propertyName: "Type", returnType: typeof( string ), declaringType: typeof( Button_Section ), defaultValue: "", propertyChanged: Type_Changed );
        public static readonly BindableProperty pTitle = BindableProperty.Create( propertyName: "Title", returnType: typeof( string ), declaringType: typeof( Button_Section ), defaultValue: "" );
        public static readonly BindableProperty pIcon_Start = BindableProperty.Create( propertyName: "Icon_Start", returnType: typeof( string ), declaringType: typeof( Button_Section ), defaultValue: "" );
        public static readonly BindableProperty pIcon_End = BindableProperty.Create( propertyName: "Icon_End", returnType: typeof( string ), declaringType: typeof( Button_Section ), defaultValue: "" );

        /// <summary>
        /// Holds the last Type value passed to the change callback, and Type_Set reads it instead
        /// of calling GetValue.
        /// </summary>
        string ppType;

        public Button_Section()
        {
            InitializeComponent();
        }

        public string Type
        {
            get { return ( string ) GetValue( pType ); }
            set { SetValue( pType, value ); }
        }
        public string Title
        {
            get { return ( string ) GetValue( pTitle ); }
            set { SetValue( pTitle, value ); }
        }
        public string Icon_Start
        {
            get { return ( string ) GetValue( pIcon_Start ); }
            set { SetValue( pIcon_Start, value ); }
        }
        public string Icon_End
        {
            get { return ( string ) GetValue( pIcon_End ); }
            set { SetValue( pIcon_End, value ); }
        }


        /// <summary>
        /// Static because BindableProperty.Create takes a static delegate, so the target control is
        /// recovered by casting the bindable argument.
        /// </summary>
        static void Type_Changed( BindableObject bindable, object oldValue, object newValue )
        {
            var b = ( Button_Section ) bindable;

            b.ppType = ( string ) newValue;

            b.Type_Set();
        }
        /// <summary>
        /// Each matching branch replaces the style classes on the stack and all three labels with a
        /// single class for that variant. Any other value, including the empty default, leaves the
        /// previous classes unchanged.
        /// </summary>
        void Type_Set()
        {
            if ( ppType == "Primary" )
            {
                stk_Button.StyleClass = new List<string> { "Button_Section_Primary" };
                lbl_Title.StyleClass = new List<string> { "Button_Section_Label_Primary" };
                lbl_Icon_Start.StyleClass = new List<string> { "Button_Section_Label_Primary" };
                lbl_Icon_End.StyleClass = new List<string> { "Button_Section_Label_Primary" };
            }

            if ( ppType == "Light" )
            {
                stk_Button.StyleClass = new List<string> { "Button_Section_Light" };
                lbl_Title.StyleClass = new List<string> { "Button_Section_Label_Light" };
                lbl_Icon_Start.StyleClass = new List<string> { "Button_Section_Label_Light" };
                lbl_Icon_End.StyleClass = new List<string> { "Button_Section_Label_Light" };
            }

            if ( ppType == "Panic" )
            {
                stk_Button.StyleClass = new List<string> { "Button_Section_Panic" };
                lbl_Title.StyleClass = new List<string> { "Button_Section_Label_Panic" };
                lbl_Icon_Start.StyleClass = new List<string> { "Button_Section_Label_Panic" };
                lbl_Icon_End.StyleClass = new List<string> { "Button_Section_Label_Panic" };
            }
        }


        public event EventHandler Action;
        /// <summary>
        /// Forwards the original sender, so subscribers get the tapped element rather than this
        /// control; with no subscribers nothing happens.
        /// </summary>
        public async void Action_Tapped( object sender , EventArgs e )
        {
            Action?.Invoke( sender , e );
        }
    }
}
