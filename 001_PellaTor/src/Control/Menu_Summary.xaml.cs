/*
 * A reusable Xamarin.Forms view that keeps its Title, Subtitle, URL_Image, Score and Danger values
 * in bindable properties so a page can bind to them. Score and Danger changes are copied straight
 * onto two child controls, ctl_Qualification and ctl_Danger, by static change handlers. A tap
 * handled by Action_Tapped is passed on to whoever subscribed to the public Action event.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Menu_Summary : ContentView
    {
        #region Initialize
        public Menu_Summary ()
		{
			// Builds the children from the XAML, so ctl_Qualification and ctl_Danger exist only
			// after this call, and the change handlers depend on them.
			InitializeComponent ();
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised only from Action_Tapped with the tap's own sender and arguments; with no
        /// subscribers nothing happens.
        /// </summary>
        public event EventHandler Action;

        #endregion

        #region BindingContext

        public string Title
        {
            get { return (string)GetValue(pTitle); }
            set { SetValue(pTitle, value); }
        }
        public static readonly BindableProperty pTitle = BindableProperty.Create(nameof(Title), typeof(string), typeof(Menu_Summary),
            defaultValue: string.Empty, defaultBindingMode: BindingMode.TwoWay);

        public string Subtitle
        {
            get { return (string)GetValue(pSubtitle); }
            set { SetValue(pSubtitle, value); }
        }
        public static readonly BindableProperty pSubtitle = BindableProperty.Create(nameof(Subtitle), typeof(string), typeof(Menu_Summary),
            defaultValue: string.Empty, defaultBindingMode: BindingMode.TwoWay);

        public string URL_Image
        {
            get { return (string)GetValue(pURL_Image); }
            set { SetValue(pURL_Image, value); }
        }
        public static readonly BindableProperty pURL_Image = BindableProperty.Create(nameof(URL_Image), typeof(string), typeof(Menu_Summary),
            defaultValue: string.Empty, defaultBindingMode: BindingMode.TwoWay);

        public double Score
        {
            get { return (double)GetValue(pScore); }
            set { SetValue(pScore, value); }
        }
        /// <summary>
        /// The default is written as 0.0 because the property type is double and the default must
        /// match it.
        /// </summary>
        public static readonly BindableProperty pScore = BindableProperty.Create(nameof(Score), typeof(double), typeof(Menu_Summary),
          propertyChanged: Score_Changed, defaultValue: 0.0, defaultBindingMode: BindingMode.TwoWay);
        /// <summary>
        /// Runs when Score takes a new value, pushing that value into the child control; until then
        /// the child keeps whatever value it started with.
        /// </summary>
        private static void Score_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            ((Menu_Summary)bindable).ctl_Qualification.Score = (double)newValue;
        }

        public int Danger
        {
            get { return (int)GetValue(pDanger); }
            set { SetValue(pDanger, value); }
        }
        public static readonly BindableProperty pDanger = BindableProperty.Create(nameof(Danger), typeof(int), typeof(Menu_Summary),
          propertyChanged: Danger_Changed, defaultValue: null, defaultBindingMode: BindingMode.TwoWay);
        /// <summary>
        /// Mirrors Score_Changed, copying each new Danger value onto the child ctl_Danger.
        /// </summary>
        private static void Danger_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            ((Menu_Summary)bindable).ctl_Danger.Danger = (int)newValue;
        }


        #endregion

        #region Actions

        /// <summary>
        /// Forwards the tap unchanged to Action subscribers, so handling lives in the page that
        /// uses this view.
        /// </summary>
        public async void Action_Tapped(object sender, EventArgs e)
        {
            Action?.Invoke(sender, e);
        }

        #endregion

    }
}
