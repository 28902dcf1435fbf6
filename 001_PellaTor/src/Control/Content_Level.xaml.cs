/*
 * Shows a level from 1 to 5 as an icon glyph plus a translated caption, giving both labels a
 * matching style class. Setting the bindable Level property runs Level_Changed, which copies the
 * value into ppLevel and redraws through Level_Set. The constructor also draws once after
 * InitializeComponent, so the labels are filled before any binding arrives.
 */
using PellaTor.Class;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Content_Level : ContentView
    {
        /// <summary>
        /// Copy of Level that Level_Set reads; it starts at 0, so the first draw takes the default
        /// branch.
        /// </summary>
        double ppLevel;
        /// <summary>
        /// Supplies the caption text through GetTranslation, keyed by level.
        /// </summary>
        c_Function oFunction = new c_Function();

        public Content_Level()
        {
            InitializeComponent();

            Level_Set();
        }

        // Level
        public static readonly BindableProperty pLevel = BindableProperty.Create(propertyName: "Level", returnType: typeof(int), declaringType: typeof(Content_Level), defaultValue: null, propertyChanged: Level_Changed);
        public int Level
        {
            get => (int)GetValue(pLevel);
            set => SetValue(pLevel, value);
        }
        /// <summary>
        /// Static callback registered on pLevel; it runs on each change, reaches the instance
        /// through the bindable argument and redraws it.
        /// </summary>
        static void Level_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            Content_Level control = (Content_Level)bindable;
            control.ppLevel = (int)newValue;

            control.Level_Set();
        }
        private void Level_Set()
        {
            // The double field matches the integer case labels because it is only ever assigned
            // whole numbers, either its initial 0 or the int property value.
            switch (ppLevel)
            {
                case 1:
                    lbl_Icon.Text = "\ue95c";
                    lbl_Label.Text = oFunction.GetTranslation("Level_1");

                    // Icon and caption share one style class per level, so both take the same
                    // look.
                    lbl_Icon.StyleClass = new[] { "Content_Level_1" };                    
                    lbl_Label.StyleClass = new[] { "Content_Level_1" };

                    break;
                case 2:
                    lbl_Icon.Text = "\ue95d";
                    lbl_Label.Text = oFunction.GetTranslation("Level_2");

                    lbl_Icon.StyleClass = new[] { "Content_Level_2" };
                    lbl_Label.StyleClass = new[] { "Content_Level_2" };

                    break;
                case 3:
                    lbl_Icon.Text = "\ue95e";
                    lbl_Label.Text = oFunction.GetTranslation("Level_3");

                    lbl_Icon.StyleClass = new[] { "Content_Level_3" };
                    lbl_Label.StyleClass = new[] { "Content_Level_3" };

                    break;
                case 4:
                    lbl_Icon.Text = "\ue95f";
                    lbl_Label.Text = oFunction.GetTranslation("Level_4");

                    lbl_Icon.StyleClass = new[] { "Content_Level_4" };
                    lbl_Label.StyleClass = new[] { "Content_Level_4" };

                    break;
                case 5:
                    lbl_Icon.Text = "\ue960";
                    lbl_Label.Text = oFunction.GetTranslation("Level_5");

                    lbl_Icon.StyleClass = new[] { "Content_Level_5" };
                    lbl_Label.StyleClass = new[] { "Content_Level_5" };

                    break;
                // Any value outside 1 to 5, such as the initial 0 or a 7, renders exactly as level
                // 1.
                default:
                    lbl_Icon.Text = "\ue95c";
                    lbl_Label.Text = oFunction.GetTranslation("Level_1");

                    lbl_Icon.StyleClass = new[] { "Content_Level_1" };
                    lbl_Label.StyleClass = new[] { "Content_Level_1" };

                    break;
            }
        }
    }
}
