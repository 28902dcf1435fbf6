/*
 * A Xamarin.Forms header view with a bindable title, subtitle and score. Each change to Score is
 * copied to its child ctl_Qualification, and taps are passed on to subscribers of the Action
 * event.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Section_Title : ContentView
    {
        public Section_Title()
        {
            // Builds the XAML tree, which creates the ctl_Qualification child that Score_Changed
            // writes to.
            InitializeComponent();
        }

        public event EventHandler Action;


        #region Propiedades
        /// <summary>
        /// Unset, Title and Subtitle return an empty string rather than null.
        /// </summary>
        public static readonly BindableProperty pTitle =
            BindableProperty.Create(propertyName: "Title",
                returnType: typeof(string), declaringType: typeof(Section_Title), defaultValue: string.Empty);

        public static readonly BindableProperty pSubtitle =
            BindableProperty.Create(propertyName: "Subtitle",
                returnType: typeof(string), declaringType: typeof(Section_Title), defaultValue: string.Empty);

        /// <summary>
        /// The callback runs only when the value changes, so the 0.0 default is never pushed to
        /// ctl_Qualification.
        /// </summary>
        public static readonly BindableProperty pScore =
            BindableProperty.Create(propertyName: "Score",
                returnType: typeof(Double), declaringType: typeof(Section_Title), defaultValue: 0.0, propertyChanged:Score_Changed);

        public string Title
        {
            get => (string)GetValue(pTitle);
            set => SetValue(pTitle, value);
        }

        public string Subtitle
        {
            get => (string)GetValue(pSubtitle);
            set => SetValue(pSubtitle, value);
        }

        public double Score
        {
            get => (double)GetValue(pScore);
            set => SetValue(pScore, value);
        }

        /// <summary>
        /// Static and shared by every instance, so it casts bindable back to the control whose
        /// Score changed.
        /// </summary>
        private static void Score_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            ((Section_Title)bindable).ctl_Qualification.Score = (double)newValue;
        }

        private async void Action_Tapped(object sender, EventArgs e)
        {
            // Passes on the original sender and args; with no subscribers nothing is called.
            Action?.Invoke(sender, e);
        }

        #endregion
    }
}
