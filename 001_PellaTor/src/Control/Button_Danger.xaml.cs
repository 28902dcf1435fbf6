/*
 * A content view that shows a danger level from 1 to 5 as an icon and a translated title, each
 * styled per level, and passes tap and optional pan gestures on to its own events. The Danger and
 * IsPan bindable properties copy each new value into a private field in their change callbacks,
 * then re-run Danger_Set or Pan_Set so the labels and gesture recognizers follow the bound value.
 * The constructor runs the three setup steps after InitializeComponent, while the fields still
 * hold 0 and false. The labels therefore show level 1 until Danger is given another value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PellaTor.Class;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Button_Danger : ContentView
    {
        /// <summary>
        /// The change callbacks fire only when the value actually changes, so binding the default
        /// value again does not re-run the setters.
        /// </summary>
        public static readonly BindableProperty pDanger = BindableProperty.Create(propertyName: "Danger", returnType: typeof(Int32), declaringType: typeof(Button_Danger), defaultValue: 0, defaultBindingMode: BindingMode.OneWay, propertyChanged: Danger_Changed);
        public static readonly BindableProperty pIsPan = BindableProperty.Create(propertyName: "IsPan", returnType: typeof(bool), declaringType: typeof(Button_Danger), defaultValue: false, defaultBindingMode: BindingMode.OneWay, propertyChanged: IsPan_Changed);

        /// <summary>
        /// These mirror the bindable values for Danger_Set and Pan_Set, which read them instead of
        /// calling GetValue.
        /// </summary>
        private int ppDanger;
        private bool  ppIsPan;

        /// <summary>
        /// Provides the translated titles, looked up by the keys Danger_1 to Danger_5.
        /// </summary>
        Class.c_Function oFunction = new Class.c_Function();
        
        public event EventHandler Action;
        /// <summary>
        /// Raised for each pan update, but only while IsPan is true, because only then is a
        /// recognizer attached.
        /// </summary>
        public event EventHandler<PanUpdatedEventArgs> Pan;

        public Int32 Danger { get { return (Int32)GetValue(pDanger); } set { SetValue(pDanger, value);}}
        public bool IsPan { get { return (bool)GetValue(pIsPan); } set { SetValue(pIsPan, value); } }

        private static void Danger_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            var Control = (Button_Danger)bindable;
            Control.ppDanger = (Int32)newValue;
            Control.Danger_Set();
              
        }
        private static void IsPan_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            var Control = (Button_Danger)bindable;
            Control.ppIsPan = (bool)newValue;
            Control.Pan_Set();

        }
        public Button_Danger()
        {
            InitializeComponent();

            Danger_Set();
            Size_Set();
            Pan_Set();
        }

        private void Danger_Set() 
        {

            // Values outside 1 to 5 fall to the default case, which is the same as level 1. For
            // example, Danger 0 or 7 both show the Danger_1 title and style.
            switch (ppDanger)
            {
                case 1:
                    lbl_Icon.Text = "\uE957";
                    lbl_Title.Text = oFunction.GetTranslation("Danger_1");
                    // Assigning a new list replaces any style class from the previous level rather
                    // than adding to it.
                    lbl_Icon.StyleClass = new List<string> { "Button_Action_Label_Danger_1" };
                    lbl_Title.StyleClass = new List<string> { "Button_Action_Label_Danger_1" };
                    break;
                case 2:
                    lbl_Icon.Text = "\uE958";
                    lbl_Title.Text = oFunction.GetTranslation("Danger_2");
                    lbl_Icon.StyleClass = new List<string> { "Button_Action_Label_Danger_2" };
                    lbl_Title.StyleClass = new List<string> { "Button_Action_Label_Danger_2" };
                    break;
                case 3:
                    lbl_Icon.Text = "\uE959";
                    lbl_Title.Text = oFunction.GetTranslation("Danger_3");
                    lbl_Icon.StyleClass = new List<string> { "Button_Action_Label_Danger_3" };
                    lbl_Title.StyleClass = new List<string> { "Button_Action_Label_Danger_3" };
                    break;
                case 4:
                    lbl_Icon.Text = "\uE95A";
                    lbl_Title.Text = oFunction.GetTranslation("Danger_4");
                    lbl_Icon.StyleClass = new List<string> { "Button_Action_Label_Danger_4" };
                    lbl_Title.StyleClass = new List<string> { "Button_Action_Label_Danger_4" };
                    break;
                case 5:
                    lbl_Icon.Text = "\uE95B";
                    lbl_Title.Text = oFunction.GetTranslation("Danger_5");
                    lbl_Icon.StyleClass = new List<string> { "Button_Action_Label_Danger_5" };
                    lbl_Title.StyleClass = new List<string> { "Button_Action_Label_Danger_5" };
                    break;
                default:
                    lbl_Icon.Text = "\uE957";
                    lbl_Title.Text = oFunction.GetTranslation("Danger_1");
                    lbl_Icon.StyleClass = new List<string> { "Button_Action_Label_Danger_1" };
                    lbl_Title.StyleClass = new List<string> { "Button_Action_Label_Danger_1" };
                    break;


            }

        }
        private void Size_Set() 
        {
            // This runs only from the constructor, so the width is not recomputed later, for
            // example after a rotation.
            var mainDisplayInfo = DeviceDisplay.MainDisplayInfo;

            double d_Width = mainDisplayInfo.Width;
            double d_Density = mainDisplayInfo.Density;
            // Converts pixels to device-independent units. For example, 1080 px at density 2.75
            // gives about 392.7 units, so the WidthRequest is about 98.2.
            double d_WidthDisplay = d_Width / d_Density;

            ctl_Button_Action.WidthRequest = d_WidthDisplay / 4;

        }
        private void Pan_Set()
        {
            // At most one pan recognizer: the one added before is removed first.
            foreach (var oPan in ctl_Button_Action.GestureRecognizers.OfType<PanGestureRecognizer>().ToList())
                ctl_Button_Action.GestureRecognizers.Remove(oPan);

            // When IsPan is false, the recognizer has already been removed and none is added, so
            // Pan stops firing.
            if (ppIsPan)
            {
                var PanGesture = new PanGestureRecognizer();
                PanGesture.PanUpdated += Pan_PanUpdated;
                ctl_Button_Action.GestureRecognizers.Add(PanGesture);
            }
        }
       
        /// <summary>
        /// Passes on the original sender and arguments. With no subscriber, the null-conditional
        /// call does nothing.
        /// </summary>
        private async void Action_Tapped(object sender, EventArgs e)
        {
            Action?.Invoke(sender, e);

        }
       
        /// <summary>
        /// The sender here is the PanGestureRecognizer created in Pan_Set, not this view.
        /// </summary>
        private void Pan_PanUpdated(object sender, PanUpdatedEventArgs e)
        {
            Pan?.Invoke(sender, e);

        }
    }
}
