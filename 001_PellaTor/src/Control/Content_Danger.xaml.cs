/*
 * Shows a danger level from 1 to 5 as an icon glyph plus a translated label, and gives both labels
 * a matching style class. A bindable Danger property carries the level in. Its change callback
 * copies the new value into a private field and redraws. The constructor draws once after the XAML
 * controls exist, and any level outside 1 to 5 is drawn as level 1.
 */
using System;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Content_Danger : ContentView
    {
        //========================================================================
        //Attribute
        private double ppDanger = 0;
        /// <summary>
        /// Supplies the label text for each level key.
        /// </summary>
        private PellaTor.Class.c_Function oFunction = new PellaTor.Class.c_Function();
        //========================================================================
        //Parameter
        public static readonly BindableProperty pDanger = BindableProperty.Create("Danger", typeof(int), typeof(Content_Danger), propertyChanged: Danger_Changed);
        //========================================================================
        //Constructor
        public Content_Danger()
        {
            InitializeComponent();
            // Must come after InitializeComponent, because Danger_Set writes to lbl_Icon and
            // lbl_Label, which that call creates.
            Danger_Set();
        }
        //========================================================================
        //Property
        public int Danger
        {
            get { return (int)GetValue(pDanger); }
            set { SetValue(pDanger, value); }
        }
        //========================================================================
        //Event
        private static void Danger_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            // The callback is static, so the bindable object is cast back to reach the instance
            // field and labels.
            Content_Danger oDanger = (Content_Danger)bindable;
            oDanger.ppDanger = (int)newValue;
            oDanger.Danger_Set();
        }
        //----------------------------------------
        //Method
        private void Danger_Set()
        {
            // Each case sets the glyph, the text for key Danger_N and style class Content_Danger_N
            // on both labels; for example, a value of 3 gives key Danger_3 and class
            // Content_Danger_3.
            switch (ppDanger)
            {
                case 1:
                    lbl_Icon.Text = "\ue957";
                    lbl_Label.Text = oFunction.GetTranslation("Danger_1");
                    lbl_Icon.StyleClass = new[] { "Content_Danger_1" };
                    lbl_Label.StyleClass = new[] { "Content_Danger_1" };
                    break;
                case 2:
                    lbl_Icon.Text = "\ue958";
                    lbl_Label.Text = oFunction.GetTranslation("Danger_2");
                    lbl_Icon.StyleClass = new[] { "Content_Danger_2" };
                    lbl_Label.StyleClass = new[] { "Content_Danger_2" };
                    break;
                case 3:
                    lbl_Icon.Text = "\ue959";
                    lbl_Label.Text = oFunction.GetTranslation("Danger_3");
                    lbl_Icon.StyleClass = new[] { "Content_Danger_3" };
                    lbl_Label.StyleClass = new[] { "Content_Danger_3" };
                    break;
                case 4:
                    lbl_Icon.Text = "\ue95a";
                    lbl_Label.Text = oFunction.GetTranslation("Danger_4");
                    lbl_Icon.StyleClass = new[] { "Content_Danger_4" };
                    lbl_Label.StyleClass = new[] { "Content_Danger_4" };
                    break;
                case 5:
                    lbl_Icon.Text = "\ue95b";
                    lbl_Label.Text = oFunction.GetTranslation("Danger_5");
                    lbl_Icon.StyleClass = new[] { "Content_Danger_5" };
                    lbl_Label.StyleClass = new[] { "Content_Danger_5" };
                    break;
                // Catches 0 and every out-of-range value, drawing them the same as level 1.
                default:
                    lbl_Icon.Text = "\ue957";
                    lbl_Label.Text = oFunction.GetTranslation("Danger_1");
                    lbl_Icon.StyleClass = new[] { "Content_Danger_1" };
                    lbl_Label.StyleClass = new[] { "Content_Danger_1" };
                    break;
            }
        }
    }
}
