/*
 * Displays a numeric score as a five-character glyph row in lbl_Star and as one-decimal text in
 * lbl_Score. Setting the bindable Score fires Score_Changed, which copies the value into ppScore
 * and then calls Score_Set to rebuild both labels.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Content_Qualification : ContentView
    {
        public Content_Qualification()
        {
            InitializeComponent();

            // Runs before any binding, so ppScore's initial 0 shows five of the second glyph and
            // "0.0".
            Score_Set();
        }

        /// <summary>
        /// Changes to this property reach the labels only through Score_Changed.
        /// </summary>
        public static readonly BindableProperty pScore =
            BindableProperty.Create(
                 propertyName: "Score",
                 returnType: typeof(double),
                 declaringType: typeof(Content_Qualification),
                 defaultValue: null,
                 defaultBindingMode: BindingMode.OneWay,
                 validateValue: null,
                 propertyChanged: Score_Changed
                 );

        public double Score
        {
            get { return (double)GetValue(pScore); }
            set { SetValue(pScore, value); }
        }

        /// <summary>
        /// Holds the latest Score for Score_Set, since the constructor's call reads it before any
        /// value is bound.
        /// </summary>
        private double ppScore;
        private static void Score_Changed(BindableObject bindable, Object oldValue, Object newValue)
        {

            var control = (Content_Qualification)bindable;
            control.ppScore = (double)newValue;
            control.Score_Set();

        }

        private void Score_Set()
        {
            string pChar = "";

            // The thresholds round up, so 2.3 fails <= 2 and passes <= 3, giving three leading
            // glyphs. Negative values fall into the <= 1 branch, while values above 5 or NaN match
            // no branch and leave the glyph text empty.
            if (ppScore == 0)
            {
                pChar = "\uE80F\uE80F\uE80F\uE80F\uE80F";
            }
            else if (ppScore <= 1)
            {
                pChar = "\uE80D\uE80F\uE80F\uE80F\uE80F";
            }
            else if (ppScore <= 2)
            {
                pChar = "\uE80D\uE80D\uE80F\uE80F\uE80F";
            }
            else if (ppScore <= 3)
            {
                pChar = "\uE80D\uE80D\uE80D\uE80F\uE80F";
            }
            else if (ppScore <= 4)
            {
                pChar = "\uE80D\uE80D\uE80D\uE80D\uE80F";
            }
            else if (ppScore <= 5)
            {
                pChar = "\uE80D\uE80D\uE80D\uE80D\uE80D";
            }

            lbl_Star.Text = pChar;
            // Always shows one decimal place, so a score of 3 displays as "3.0".
            lbl_Score.Text = ppScore.ToString("0.0");

        }
    }
}
