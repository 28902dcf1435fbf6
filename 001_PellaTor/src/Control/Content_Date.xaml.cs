/*
 * Shows a date as a day number over a translated month name, themed light or dark. Two bindable
 * properties, Type and Date, each have a static change callback. The callback copies the new value
 * into a private field and then calls Type_Set or Date_Set, which write to the container and
 * labels declared in the XAML. c_Function supplies the month text through GetTranslation.
 */
using PellaTor.Class;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Content_Date : ContentView
    {
        // Class
        c_Function oFunction = new c_Function();

        public Content_Date()
        {
            // InitializeComponent creates ctl_Content, lbl_Day and lbl_Month, which Type_Set and
            // Date_Set write to.
            InitializeComponent();
        }

        #region " ppt & ppcl "
        /// <summary>
        /// Type selects the theme. Only "Light" and "Dark" change anything, and any other value,
        /// including the empty default, leaves the current style classes in place. It binds two-way
        /// by default.
        /// </summary>
        public static readonly BindableProperty pType = BindableProperty.Create("Type", typeof(string), typeof(Content_Date), string.Empty, BindingMode.TwoWay, null, Type_Changed);

        public string Type
        {
            get
            {
                return (string)GetValue(pType);
            }
            set
            {
                SetValue(pType, value);
            }
        }

        /// <summary>
        /// Date drives both labels. It binds two-way by default, and Date_Changed refreshes the
        /// text.
        /// </summary>
        public static readonly BindableProperty pDate = BindableProperty.Create("Date", typeof(DateTime), typeof(Content_Date), null, BindingMode.TwoWay, null, Date_Changed);

        public DateTime Date
        {
            get
            {
                return (DateTime)GetValue(pDate);
            }
            set
            {
                SetValue(pDate, value);
            }
        }
        #endregion

        #region " ppt, events "
        // Type
        string ppType;
        /// <summary>
        /// Bindable callbacks are static, so the bindable object is cast back to this view to store
        /// the value and apply it.
        /// </summary>
        static void Type_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            Content_Date p = (Content_Date)bindable;
            p.ppType = (string)newValue;
            p.Type_Set();
        }
        // Date
        DateTime ppDate;
        static void Date_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            Content_Date p = (Content_Date)bindable;
            p.ppDate = (DateTime)newValue;
            p.Date_Set();
        }
        #endregion

        #region " function "
        void Type_Set()
        {
            // The comparison is exact and case-sensitive, so "light" matches neither branch.
            if (ppType == "Light")
            {
                // Assigning a new array replaces the whole StyleClass list rather than adding to
                // it. The container and both labels are switched together so they never mix
                // themes.
                ctl_Content.StyleClass = new[] { "Content_Date_Light" };
                lbl_Day.StyleClass = new[] { "Content_Date_Label_Light" };
                lbl_Month.StyleClass = new[] { "Content_Date_Label_Light" };
            }

            if (ppType == "Dark")
            {
                ctl_Content.StyleClass = new[] { "Content_Date_Dark" };
                lbl_Day.StyleClass = new[] { "Content_Date_Label_Dark" };
                lbl_Month.StyleClass = new[] { "Content_Date_Label_Dark" };
            }
        }

        void Date_Set()
        {
            // The day is written unpadded, so 5 March shows "5".
            lbl_Day.Text = ppDate.Day.ToString();

            // DateTime.Month is always between 1 and 12, so exactly one case runs. March (3) looks
            // up the key "Month_3".
            switch (ppDate.Month)
            {
                case 1:
                    lbl_Month.Text = oFunction.GetTranslation("Month_1");
                    break;
                case 2:
                    lbl_Month.Text = oFunction.GetTranslation("Month_2");
                    break;
                case 3:
                    lbl_Month.Text = oFunction.GetTranslation("Month_3");
                    break;
                case 4:
                    lbl_Month.Text = oFunction.GetTranslation("Month_4");
                    break;
                case 5:
                    lbl_Month.Text = oFunction.GetTranslation("Month_5");
                    break;
                case 6:
                    lbl_Month.Text = oFunction.GetTranslation("Month_6");
                    break;
                case 7:
                    lbl_Month.Text = oFunction.GetTranslation("Month_7");
                    break;
                case 8:
                    lbl_Month.Text = oFunction.GetTranslation("Month_8");
                    break;
                case 9:
                    lbl_Month.Text = oFunction.GetTranslation("Month_9");
                    break;
                case 10:
                    lbl_Month.Text = oFunction.GetTranslation("Month_10");
                    break;
                case 11:
                    lbl_Month.Text = oFunction.GetTranslation("Month_11");
                    break;
                case 12:
                    lbl_Month.Text = oFunction.GetTranslation("Month_12");
                    break;

            }
        }
        #endregion
    }
}
