/*
 * A tappable list item for a route, with bindable properties for the route's Id, Title, Subtitle,
 * Level and Duration. Changes to Id, Level and Duration go through static property-changed
 * callbacks: Id is cached in a field, and Level and Duration are written straight onto named child
 * controls. Title and Subtitle have no callback here. Tapping the item pushes a route page for the
 * cached Id onto the current navigation stack.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace PellaTor.Control
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class Item_Route : ContentView
    {
        /// <summary>
        /// Copy of the Id property kept by Id_Changed. It stays 0 when Id is set to 0, because the
        /// callback only fires when the value actually changes.
        /// </summary>
        private Int32 ppId = 0;
        private Boolean ppLevel = false;

        public Item_Route ()
        {
            // Creates the named child controls ctl_Level and ctl_Duration, which Level_Changed and
            // Duration_Changed write to.
            InitializeComponent ();
        }

        #region BINDING PROPERTIES

        /// <summary>
        /// One-way property registered as "Id". Its callback copies each new value into ppId so the
        /// tap handler can read it without calling GetValue.
        /// </summary>
        public static readonly BindableProperty pId = BindableProperty.Create ("Id", typeof (Int32), typeof (Item_Route), default (Int32), defaultBindingMode: BindingMode.OneWay, propertyChanged: Id_Changed);

        public Int32 Id
        {
            get => (Int32) GetValue (pId);
            set => SetValue (pId, value);
        }

        public static readonly BindableProperty pTitle = BindableProperty.Create ("Title", typeof (String), typeof (Item_Route), String.Empty, defaultBindingMode: BindingMode.OneWay);

        public String Title
        {
            get => (String) GetValue (pTitle);
            set => SetValue (pTitle, value);
        }

        public static readonly BindableProperty pSubtitle = BindableProperty.Create ("Subtitle", typeof (String), typeof (Item_Route), String.Empty, defaultBindingMode: BindingMode.OneWay);

        public String Subtitle
        {
            get => (String) GetValue (pSubtitle);
            set => SetValue (pSubtitle, value);
        }

        public static readonly BindableProperty pLevel = BindableProperty.Create ("Level", typeof (Int32), typeof (Item_Route), default (Int32), defaultBindingMode: BindingMode.OneWay, propertyChanged: Level_Changed);

        public Int32 Level
        {
            get => (Int32) GetValue (pLevel);
            set => SetValue (pLevel, value);
        }

        public static readonly BindableProperty pDuration = BindableProperty.Create ("Duration", typeof (String), typeof (Item_Route), String.Empty, defaultBindingMode: BindingMode.OneWay, propertyChanged: Duration_Changed);

        public String Duration
        {
            get => (String) GetValue (pDuration);
            set => SetValue (pDuration, value);
        }

        #endregion


        #region EVENTS

        private static void Id_Changed (BindableObject bindable, object oldValue, object newValue) => ((Item_Route) bindable).ppId = (Int32) newValue;

        /// <summary>
        /// Passes the level straight to the child control. A Level left at its default 0 never
        /// reaches this line, so the child keeps its own initial level.
        /// </summary>
        private static void Level_Changed (BindableObject bindable, object oldValue, object newValue) => ((Item_Route) bindable).ctl_Level.Level = (Int32) newValue;

        private static void Duration_Changed (BindableObject bindable, object oldValue, object newValue) => ((Item_Route) bindable).ctl_Duration.Text = (String) newValue;

        /// <summary>
        /// Builds the page from ppId at tap time, so a tap before any Id is bound opens the route
        /// page with Id 0.
        /// </summary>
        public async void Action_Tapped (object sender, EventArgs e) => await Navigation.PushAsync (new View.v_Site_Route (ppId));

        #endregion
    }
}
