/*
 * A reusable title block that shows a title and an optional subtitle, both sharing one horizontal
 * alignment. Changes to Align and Subtitle reach the labels through static property-changed
 * callbacks, which call the instance methods Align_Set and Subtitle_Set. The constructor applies
 * both once so the labels match the starting values before any binding changes them.
 */
using PellaTor.Enum;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.Control
{
   [XamlCompilation(XamlCompilationOptions.Compile)]
   public partial class Content_Section_Title : ContentView
    {
        /// <summary>
        /// No default value is given, so Align starts at default(eAlign), and Align_Changed runs
        /// only when a different value is set.
        /// </summary>
        public static readonly BindableProperty pAlign = BindableProperty.Create(
            "Align", typeof(eAlign), typeof(Content_Section_Title),
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: Align_Changed);

        public static readonly BindableProperty pTitle = BindableProperty.Create(
            "Title", typeof(string), typeof(Content_Section_Title), "",
            defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// The default "" makes the subtitle label start hidden until a non-empty value arrives.
        /// </summary>
        public static readonly BindableProperty pSubtitle = BindableProperty.Create(
            "Subtitle", typeof(string), typeof(Content_Section_Title), "",
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: Subtitle_Changed);


        public eAlign Align
        {
            get { return (eAlign)GetValue(pAlign); }
            set { SetValue(pAlign, value); }
        }

        public string Title
        {
            get { return (string)GetValue(pTitle); }
            set { SetValue(pTitle, value); }
        }

        public string Subtitle
        {
            get { return (string)GetValue(pSubtitle); }
            set { SetValue(pSubtitle, value); }
        }

        /// <summary>
        /// This copy of Align is kept by Align_Changed, and Align_Set reads it instead of calling
        /// GetValue.
        /// </summary>
        eAlign ppAlign;


        public Content_Section_Title()
        {
            // This must run before the setters because it creates ctl_Title and ctl_Subtitle,
            // which they write to.
            InitializeComponent();
            Align_Set();
            Subtitle_Set();
        }

        static void Align_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            Content_Section_Title view = (Content_Section_Title)bindable;

            view.ppAlign = (eAlign)newValue;
            view.Align_Set();
        }

        static void Subtitle_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            Content_Section_Title view = (Content_Section_Title)bindable;

            view.Subtitle_Set();
        }


        void Align_Set()
        {
            switch (ppAlign)
            {
                case eAlign.Left:
                    ctl_Title.HorizontalTextAlignment = TextAlignment.Start;
                    ctl_Subtitle.HorizontalTextAlignment = TextAlignment.Start;
                    break;
                case eAlign.Right:
                    ctl_Title.HorizontalTextAlignment = TextAlignment.End;
                    ctl_Subtitle.HorizontalTextAlignment = TextAlignment.End;
                    break;
                case eAlign.Center:
                    ctl_Title.HorizontalTextAlignment = TextAlignment.Center;
                    ctl_Subtitle.HorizontalTextAlignment = TextAlignment.Center;
                    break;
                // Any eAlign value not listed above falls back to Start, the same as Left.
                default:
                    ctl_Title.HorizontalTextAlignment = TextAlignment.Start;
                    ctl_Subtitle.HorizontalTextAlignment = TextAlignment.Start;
                    break;
            }
        }

        void Subtitle_Set()
        {
            // Only an exact empty string hides the label; a null Subtitle is not equal to "" and
            // leaves it visible.
            if (Subtitle == "")
            {
                ctl_Subtitle.IsVisible = false;
            }
            else
            {
                ctl_Subtitle.IsVisible = true;
            }
        }
    }
}
