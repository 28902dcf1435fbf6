/*
 * A reusable Xamarin.Forms navigation bar with a back button, a title and one optional action
 * button. The bindable Type, Icon, Scroll and Stop properties copy each new value into a private
 * field through a change callback, which then restyles the child elements named in the XAML. Type
 * chooses style classes, Icon chooses the action button text and whether it can fire, and Scroll
 * fades the bar in when Type is Float. The action button raises the Action event only when both
 * the icon and the scroll state allow it, and the back button pops the current page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Navigation_Title : ContentView
    {
        /*
         Type : Float, Light, Dark, Media, Panic
         Icon : None, Add, Close, Search, Location
         */
        private string ppIcon;
        private string ppType;

        /// <summary>
        /// Last Scroll value; Scroll_Set maps it to an opacity from 0 to 1 when Type is Float.
        /// </summary>
        private double ppScroll;
        /// <summary>
        /// When true, Back_Tapped stops playing media before leaving the page.
        /// </summary>
        private bool ppStop;

        /// <summary>
        /// Set by Icon_Set, and true only for a recognised icon other than None.
        /// </summary>
        private bool ppAction_Do;
        /// <summary>
        /// Set by Scroll_Set: for Float it stays false until Scroll passes 100, and for every other
        /// type it is true.
        /// </summary>
        private bool ppAction_Show;

        #region Context Bindable Properties
        /// <summary>
        /// No change callback, so nothing in this class reacts when Title changes.
        /// </summary>
        public static readonly BindableProperty pTitle = BindableProperty.Create(nameof(Title), typeof(string), typeof(Navigation_Title), "");
        /// <summary>
        /// A Type change restyles the elements and then re-runs Scroll_Set, because Type_Set gives
        /// the Float back button a fixed class that Scroll_Set replaces based on opacity.
        /// </summary>
        public static readonly BindableProperty pType = BindableProperty.Create(nameof(Type), typeof(string), typeof(Navigation_Title), "", propertyChanged: Type_Changed);
        public static readonly BindableProperty pIcon = BindableProperty.Create(nameof(Icon), typeof(string), typeof(Navigation_Title), "", propertyChanged: Icon_Changed);

        public static readonly BindableProperty pScroll = BindableProperty.Create(nameof(Scroll), typeof(double), typeof(Navigation_Title), 0.0, propertyChanged: Scroll_Changed);
        public static readonly BindableProperty pStop = BindableProperty.Create(nameof(Stop), typeof(bool), typeof(Navigation_Title), false, propertyChanged: Stop_Changed);
        /// <summary>
        /// Raised by Action_Tapped, with the tapped button as sender.
        /// </summary>
        public event EventHandler Action;

        public string Title
        {
            get => (string)GetValue(pTitle);
            set => SetValue(pTitle, value);
        }
        public string Type
        {
            get => (string)GetValue(pType);
            set => SetValue(pType, value);
        }
        public string Icon
        {
            get => (string)GetValue(pIcon);
            set => SetValue(pIcon, value);
        }


        public double Scroll
        {
            get => (double)GetValue(pScroll);
            set => SetValue(pScroll, value);
        }

        public bool Stop
        {
            get => (bool)GetValue(pStop);
            set => SetValue(pStop, value);
        }

        private static void Type_Changed(BindableObject bindable, Object oldValue, Object newValue)
        {
            Navigation_Title _this = bindable as Navigation_Title;
            _this.ppType = (string)newValue;
            _this.Type_Set();
            _this.Scroll_Set();
        }

        private static void Icon_Changed(BindableObject bindable, Object oldValue, Object newValue)
        {
            Navigation_Title _this = bindable as Navigation_Title;
            _this.ppIcon = (string)newValue;
            _this.Icon_Set();
        }
        private static void Scroll_Changed(BindableObject bindable, Object oldValue, Object newValue)
        {
            Navigation_Title _this = bindable as Navigation_Title;
            _this.ppScroll = (double)newValue;
            _this.Scroll_Set();
        }
        private static void Stop_Changed(BindableObject bindable, Object oldValue, Object newValue)
        {
            Navigation_Title _this = bindable as Navigation_Title;
            // Only stored here; the flag is read later on a back tap, so nothing is redrawn.
            _this.ppStop = (bool)newValue;
        }

        private void Type_Set()
        {
            // Values that match no branch, including the empty default, leave the style classes as
            // they were.
            if (ppType == "Float")
            {//Float
                // The back button starts dark over the transparent bar; Scroll_Set switches it to
                // light once opacity reaches 0.5.
                Btn_Back.StyleClass = new string[] { "Navigation_Title_Label_Dark" };
                Btn_Action.StyleClass = new string[] { "Navigation_Title_Label_Light" };
                Lbl_Title.StyleClass = new string[] { "Navigation_Title_Label_Light" };
                Title_Background.StyleClass = new string[] { "Navigation_Title_Background_Light" };
            }
            else if (ppType == "Light")
            {
                Btn_Back.StyleClass = new string[] { "Navigation_Title_Label_Light" };
                Btn_Action.StyleClass = new string[] { "Navigation_Title_Label_Light" };
                Lbl_Title.StyleClass = new string[] { "Navigation_Title_Label_Light" };
                Title_Background.StyleClass = new string[] { "Navigation_Title_Background_Light" };
            }
            else if (ppType == "Dark")
            {
                Btn_Back.StyleClass = new string[] { "Navigation_Title_Label_Dark" };
                Btn_Action.StyleClass = new string[] { "Navigation_Title_Label_Dark" };
                Lbl_Title.StyleClass = new string[] { "Navigation_Title_Label_Dark" };
                Title_Background.StyleClass = new string[] { "Navigation_Title_Background_Dark" };
            }
            else if (ppType == "Media")
            {
                Btn_Back.StyleClass = new string[] { "Navigation_Title_Label_Dark" };
                Btn_Action.StyleClass = new string[] { "Navigation_Title_Label_Dark" };
                Lbl_Title.StyleClass = new string[] { "Navigation_Title_Label_Dark" };
                Title_Background.StyleClass = new string[] { "Navigation_Title_Background_Dark" };
                // Media is the only branch that sets background opacity here; Float opacity is
                // driven by Scroll_Set.
                Title_Background.Opacity = 0.5;
            }
            else if (ppType == "Panic")
            {
                Btn_Back.StyleClass = new string[] { "Navigation_Title_Label_Dark" };
                Btn_Action.StyleClass = new string[] { "Navigation_Title_Label_Dark" };
                Lbl_Title.StyleClass = new string[] { "Navigation_Title_Label_Dark" };
                Title_Background.StyleClass = new string[] { "Navigation_Title_Background_Panic" };
            }
        }
        private void Icon_Set()
        {
            // Any value other than the four named icons, including the empty default, behaves like
            // None: blank text and no action.
            if (ppIcon == "None")
            {
                Btn_Action.Text = "";
                ppAction_Do = false;
            }
            else if (ppIcon == "Add")
            {
                Btn_Action.Text = "\ue8d7";
                ppAction_Do = true;
            }
            else if (ppIcon == "Close")
            {
                Btn_Action.Text = "\ue82a";
                ppAction_Do = true;
            }
            else if (ppIcon == "Search")
            {
                Btn_Action.Text = "\ue8fd";
                ppAction_Do = true;
            }
            else if (ppIcon == "Location")
            {
                Btn_Action.Text = "\ue891";
                ppAction_Do = true;
            }
            else
            {
                Btn_Action.Text = "";
                ppAction_Do = false;
            }
        }
        /// <summary>
        /// Reads ppType, so it must run after Type_Set; it is re-run when Scroll or Type changes.
        /// </summary>
        private void Scroll_Set()
        {
            if (ppType == "Float")
            {
                double opacity;
                // Example: Scroll 40 gives opacity 0.4, so the back button stays dark and the
                // action is hidden; Scroll 150 gives opacity 1 and shows the action; zero or
                // negative values give opacity 0.
                if (ppScroll <= 0)
                {
                    ppAction_Show = false;
                    opacity = 0;
                }
                else if (ppScroll > 0 && ppScroll <= 100)
                {
                    ppAction_Show = false;
                    opacity = ppScroll / 100;
                }
                else
                {
                    ppAction_Show = true;
                    opacity = 1;
                }

                if(opacity >= 0.5)
                {
                    Btn_Back.StyleClass = new string[] { "Navigation_Title_Label_Light" };
                }
                else
                {
                    Btn_Back.StyleClass = new string[] { "Navigation_Title_Label_Dark" };
                }

                Title_Background.Opacity = opacity;
                Lbl_Title.Opacity = opacity;
                Btn_Action.Opacity = opacity;
            }
            else
            {
                // Bars of other types always allow the action and leave element opacity untouched.
                ppAction_Show = true;
            }
        }
        #endregion
        #region Contructor Part
        public Navigation_Title()
        {
            InitializeComponent();
            // Initial spacer height; OnSizeAllocated adjusts it once the width is known.
            Spacer.HeightRequest = App.StatusBarHeight;
            // Applies defaults before any binding fires; with null fields this blanks the action
            // text, disables the action, and lets Scroll_Set mark it shown.
            Icon_Set();
            Type_Set();
            Scroll_Set();
        }
        #endregion
        #region Button Action Part
        private async void Back_Tapped(object sender, EventArgs e)
        {
            // Media is stopped only when the flag is set and the shared player is playing; the
            // page is popped in either case.
            if(ppStop == true && MediaManager.CrossMediaManager.Current.State == MediaManager.Player.MediaPlayerState.Playing)
            {
                await MediaManager.CrossMediaManager.Current.Stop();
            }
            await Navigation.PopAsync();
        }

        private async void Action_Tapped(object sender, EventArgs e)
        {
            // Both flags are needed, so a tap on a blank action or on a Float action not yet
            // scrolled past 100 does nothing.
            if(ppAction_Do == true && ppAction_Show == true)
            {
                Action?.Invoke(sender, e);
            }
        }
        #endregion
        #region Cycle Part
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Narrow layouts keep room for the status bar, while a width of 500 or more drops the
            // spacer to zero.
            if (width < 500)
            { 
                Spacer.HeightRequest = App.StatusBarHeight;
            }
            else
            {
                Spacer.HeightRequest = 0;
            }
        }
        #endregion
    }
}
