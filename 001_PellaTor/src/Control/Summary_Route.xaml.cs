/*
 * A reusable view showing a route's title, description and order through bindable properties that
 * a page can bind to. Setting a new Description scrolls the view back to its top, a new Order is
 * forwarded to the inner order control, and a tap is re-raised as the public Action event.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Summary_Route : ContentView
    {
        #region Properties
        /// <summary>
        /// Unlike the other two properties, Title registers no change callback.
        /// </summary>
        public static readonly BindableProperty pTitle = BindableProperty.Create(nameof(Title), typeof(string), typeof(Summary_Route), string.Empty, BindingMode.OneWay);
        public static readonly BindableProperty pDescription = BindableProperty.Create(nameof(Description), typeof(string), typeof(Summary_Route), string.Empty, BindingMode.OneWay, propertyChanged: Description_Changed);
        public static readonly BindableProperty pOrder = BindableProperty.Create(nameof(Order), typeof(string), typeof(Summary_Route), string.Empty, BindingMode.OneWay, propertyChanged: Order_Changed);

        public string Title { get { return (string)this.GetValue(pTitle); } set { this.SetValue(pTitle, value); } }
        public string Description { get { return (string)this.GetValue(pDescription); } set { this.SetValue(pDescription, value); } }
        public string Order { get { return (string)this.GetValue(pOrder); } set { this.SetValue(pOrder, value); } }
        #endregion

        public Summary_Route()
        {
            InitializeComponent();
        }

        #region Actions
        /// <summary>
        /// Scrolls to the top without animation, so a new description starts at its beginning; the
        /// returned task is not awaited.
        /// </summary>
        private static void Description_Changed(BindableObject bindable, object oldValue, object newValue) => ((Summary_Route)bindable).ctl_Scroll.ScrollToAsync(0, 0, false);
        /// <summary>
        /// Runs only on a change, so the initial empty default is never copied into the child
        /// control.
        /// </summary>
        private static void Order_Changed(BindableObject bindable, object oldValue, object newValue) => ((Summary_Route)bindable).ctl_Content_Order.Order = (string)newValue;
        /// <summary>
        /// With no subscribers the tap does nothing; subscribers receive the original sender, not
        /// this view.
        /// </summary>
        private async void Action_Tapped(object sender, EventArgs e) => this.Action?.Invoke(sender, e);
        #endregion

        #region Events
        public event EventHandler Action;
        #endregion
    }
}
