/*
 * A reusable Xamarin.Forms button view that shows a title and an icon, picks its loader image and
 * label style classes from a Type ("Dark", "Light" or "Panic") and a Status ("Normal", "Active",
 * "Loading" or "Disabled"), and passes taps and optional pan gestures on through its own events.
 * Each bindable property except Title has a static change callback that copies the new value into
 * a private field and then reapplies the look that depends on it. Label classes depend on both
 * Type and Status, so a Type change reruns the Status styling too. The constructor sizes the
 * button to a quarter of the screen width and sets up pan handling, and taps are held back while
 * the status is Loading or Disabled.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using System;
using System.Linq;

namespace PellaTor.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class Button_Action : ContentView
    {
        #region attribute
        // declare local variable
        private string ppIcon;
        /// <summary>
        /// Copy of Type, read by Type_Set and Status_Set. It stays null until Type is first set,
        /// and a null or unmatched value matches no switch case, so the current styles are left
        /// unchanged.
        /// </summary>
        private string ppType;
        /// <summary>
        /// Copy of Status, read by Status_Set and Action_Tapped. While it is null, the tap check
        /// treats it as neither Loading nor Disabled, so taps are passed on.
        /// </summary>
        private string ppStatus;
        /// <summary>
        /// Copy of IsPan. It starts false, so the constructor's call to Pan_Set adds no recognizer.
        /// </summary>
        private bool ppIsPan;
        #endregion
        #region event
        // to make tap event
        public event EventHandler Action;
        /// <summary>
        /// Raised on each pan update while IsPan is true, with the recognizer as sender and the
        /// platform's pan arguments passed through unchanged.
        /// </summary>
        public event EventHandler<PanUpdatedEventArgs> Pan;
        #endregion
        #region public constructor
        public Button_Action()
        {
            InitializeComponent();

            // InitializeComponent must run first, because Size_Set and Pan_Set use
            // ctl_Button_Action, which the XAML creates.
            Size_Set();

            Pan_Set();
        }
        /// <summary>
        /// Unlike the other properties, Title has no change callback, so setting it updates only
        /// whatever is bound to it and does no restyling.
        /// </summary>
        public static readonly BindableProperty pTitle = BindableProperty.Create(propertyName: "Title",
                                                                               returnType: typeof(string),
                                                                               declaringType: typeof(Button_Action),
                                                                               defaultValue: "",
                                                                               defaultBindingMode: BindingMode.TwoWay,
                                                                               propertyChanged: null);

        // for adding property
        public string Title
        {
            set { SetValue(pTitle, value); }
            get => (string)GetValue(pTitle);
        }

        // create property 
        public static readonly BindableProperty pType = BindableProperty.Create(propertyName: "Type",
                                                                                returnType: typeof(string),
                                                                                declaringType: typeof(Button_Action),
                                                                                defaultValue: "",
                                                                                defaultBindingMode: BindingMode.TwoWay,
                                                                                propertyChanged: Type_Changed);
        // for adding property
        public string Type
        {
            set { SetValue(pType, value); }
            get => (string)GetValue(pType);
        }

        // create property 
        public static readonly BindableProperty pIcon = BindableProperty.Create(propertyName: "Icon",
                                                                                returnType: typeof(string),
                                                                                declaringType: typeof(Button_Action),
                                                                                defaultValue: "",
                                                                                defaultBindingMode: BindingMode.TwoWay,
                                                                                propertyChanged: Icon_Changed);

        // for adding property
        public string Icon
        {
            set { SetValue(pIcon, value); }
            get => (string)GetValue(pIcon);
        }

        // create property 
        public static readonly BindableProperty pStatus = BindableProperty.Create(propertyName: "Status",
                                                                                  returnType: typeof(string),
                                                                                  declaringType: typeof(Button_Action),
                                                                                  defaultValue: "",
                                                                                  defaultBindingMode: BindingMode.TwoWay,
                                                                                  propertyChanged: Status_Changed);

        // for adding property
        public string Status
        {
            set { SetValue(pStatus, value); }
            get => (string)GetValue(pStatus);
        }

        // create property 
        public static readonly BindableProperty pIsPan = BindableProperty.Create(propertyName: "IsPan",
                                                                                 returnType: typeof(bool),
                                                                                 declaringType: typeof(Button_Action),
                                                                                 defaultValue: false,
                                                                                 defaultBindingMode: BindingMode.TwoWay,
                                                                                 propertyChanged: IsPan_Changed);
        // for adding property
        public bool IsPan
        {
            set { SetValue(pIsPan, value); }
            get => (bool)GetValue(pIsPan);
        }
        #endregion
        #region private method
        /// <summary>
        /// Only stores the new icon value and does no restyling.
        /// </summary>
        private static void Icon_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (Button_Action)bindable;
            control.ppIcon = (string)newValue;
        }
        private static void Type_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (Button_Action)bindable;
            control.ppType = (string)newValue;

            // The loader is restyled here and the labels by Status_Set, which is run again so
            // that a Type set after Status still styles the labels.
            control.Type_Set();
            control.Status_Set();
        }
        private static void Status_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (Button_Action)bindable;
            control.ppStatus = (string)newValue;

            // Styles the labels with the current ppType. If Type has not been set yet, only the
            // loader opacity changes, and Type_Changed later reruns this to apply the label
            // classes.
            control.Status_Set();
        }
        private static void IsPan_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (Button_Action)bindable;
            control.ppIsPan = (bool)newValue;

            // Rebuilds the recognizers on each change, so turning IsPan on twice still leaves a
            // single pan recognizer, and turning it off removes it.
            control.Pan_Set();
        }
        /// <summary>
        /// Sets both the loader image source and its style class for the three known types. Any
        /// other value leaves the previous image and class in place.
        /// </summary>
        private void Type_Set()
        {
            // check button type and set loader
            switch (ppType)
            {
                case "Dark":
                    img_Loading.Source = "Loading_Dark";
                    img_Loading.StyleClass = new[] { "Button_Action_Loader_Dark" };
                    break;
                case "Light":
                    img_Loading.Source = "Loading_Light";
                    img_Loading.StyleClass = new[] { "Button_Action_Loader_Light" };
                    break;
                case "Panic":
                    img_Loading.Source = "Loading_Panic";
                    img_Loading.StyleClass = new[] { "Button_Action_Loader_Panic" };
                    break;

            }
        }
        /// <summary>
        /// Loader visibility depends only on Status, while label classes depend on Status and Type
        /// together. For example, Status "Loading" with Type "Light" sets the loader opacity to 1
        /// and gives both labels "Button_Action_Label_Active_Light". An unknown status changes
        /// nothing, and a known status with an unknown type changes only the loader opacity.
        /// </summary>
        private void Status_Set()
        {
            // check button status and set style
            switch (ppStatus)
            {
                // Normal, Active and Disabled all hide the loader. Only the label class set
                // differs between them.
                case "Normal":
                    // set loading hide
                    img_Loading.Opacity = 0;
                    // check type and set style
                    switch (ppType)
                    {
                        case "Dark":
                            lbl_Icon.StyleClass = new[] { "Button_Action_Label_Normal_Dark" };
                            lbl_Title.StyleClass = new[] { "Button_Action_Label_Normal_Dark" };
                            break;
                        case "Light":
                            lbl_Icon.StyleClass = new[] { "Button_Action_Label_Normal_Light" };
                            lbl_Title.StyleClass = new[] { "Button_Action_Label_Normal_Light" };
                            break;
                        case "Panic":
                            lbl_Icon.StyleClass = new[] { "Button_Action_Label_Normal_Panic" };
                            lbl_Title.StyleClass = new[] { "Button_Action_Label_Normal_Panic" };
                            break;
                    }
                    break;
                case "Active":
                    // set loading hide
                    img_Loading.Opacity = 0;
                    // check type and set style
                    switch (ppType)
                    {
                        case "Dark":
                            lbl_Icon.StyleClass = new[] { "Button_Action_Label_Active_Dark" };
                            lbl_Title.StyleClass = new[] { "Button_Action_Label_Active_Dark" };
                            break;
                        case "Light":
                            lbl_Icon.StyleClass = new[] { "Button_Action_Label_Active_Light" };
                            lbl_Title.StyleClass = new[] { "Button_Action_Label_Active_Light" };
                            break;
                        case "Panic":
                            lbl_Icon.StyleClass = new[] { "Button_Action_Label_Active_Panic" };
                            lbl_Title.StyleClass = new[] { "Button_Action_Label_Active_Panic" };
                            break;
                    }
                    break;
                // Loading reuses the Active label classes, so the only visible difference from
                // Active is that the loader is shown.
                case "Loading":
                    // set loading show
                    img_Loading.Opacity = 1;
                    // check type and set style
                    switch (ppType)
                    {
                        case "Dark":
                            lbl_Icon.StyleClass = new[] { "Button_Action_Label_Active_Dark" };
                            lbl_Title.StyleClass = new[] { "Button_Action_Label_Active_Dark" };
                            break;
                        case "Light":
                            lbl_Icon.StyleClass = new[] { "Button_Action_Label_Active_Light" };
                            lbl_Title.StyleClass = new[] { "Button_Action_Label_Active_Light" };
                            break;
                        case "Panic":
                            lbl_Icon.StyleClass = new[] { "Button_Action_Label_Active_Panic" };
                            lbl_Title.StyleClass = new[] { "Button_Action_Label_Active_Panic" };
                            break;
                    }
                    break;
                // Disabled also blocks taps in Action_Tapped. This case sets only the look.
                case "Disabled":
                    // set loading hide
                    img_Loading.Opacity = 0;
                    // check type and set style
                    switch (ppType)
                    {
                        case "Dark":
                            lbl_Icon.StyleClass = new[] { "Button_Action_Label_Disabled_Dark" };
                            lbl_Title.StyleClass = new[] { "Button_Action_Label_Disabled_Dark" };
                            break;
                        case "Light":
                            lbl_Icon.StyleClass = new[] { "Button_Action_Label_Disabled_Light" };
                            lbl_Title.StyleClass = new[] { "Button_Action_Label_Disabled_Light" };
                            break;
                        case "Panic":
                            lbl_Icon.StyleClass = new[] { "Button_Action_Label_Disabled_Panic" };
                            lbl_Title.StyleClass = new[] { "Button_Action_Label_Disabled_Panic" };
                            break;
                    }
                    break;
            }
        }
        /// <summary>
        /// Converts the screen width from pixels to device-independent units before taking a
        /// quarter. For example, 1080 pixels at density 3 gives 360 units and a WidthRequest of 90.
        /// It runs only from the constructor, so the width is worked out once.
        /// </summary>
        private void Size_Set()
        {
            // get device width
            var width = DeviceDisplay.MainDisplayInfo.Width;
            // get density
            var density = DeviceDisplay.MainDisplayInfo.Density;
            // make width to actual width
            var actualWidth = width / density;
            // set width size
            this.ctl_Button_Action.WidthRequest = actualWidth / 4;
        }
        /// <summary>
        /// Removes the pan recognizer added before, then adds one while ppIsPan is true, so the
        /// control has one at most.
        /// </summary>
        private void Pan_Set()
        {
            // ToList copies the matches first, because removing items from the live
            // GestureRecognizers collection while enumerating it would throw. Every
            // PanGestureRecognizer on ctl_Button_Action is removed, whichever code added it.
            foreach (var oPan in this.ctl_Button_Action.GestureRecognizers.OfType<PanGestureRecognizer>().ToList())
                this.ctl_Button_Action.GestureRecognizers.Remove(oPan);

            // The new recognizer sends its updates to Pan_PanUpdated, which raises the public Pan
            // event.
            if (ppIsPan)
            {
                // create pan
                var panGesture = new PanGestureRecognizer();
                // add event for pan updated
                panGesture.PanUpdated += Pan_PanUpdated;
                // add pan gesture to content
                this.ctl_Button_Action.GestureRecognizers.Add(panGesture);

            }
        }
        /// <summary>
        /// Passes the tap on only when the status is neither "Loading" nor "Disabled". Null,
        /// "Normal", "Active" or any other string lets the tap through. The sender passed on is the
        /// element that raised the tap, not this control.
        /// </summary>
        private async void Action_Tapped(object sender, EventArgs e)
        {
            // if the status dosen't loading and disabled
            if (!(ppStatus == "Loading" || ppStatus == "Disabled"))
            {
                // get event, its open event
                Action?.Invoke(sender, e);
            }
        }
        /// <summary>
        /// Forwards the update unchanged, so subscribers get the recognizer as sender and read the
        /// pan status and totals from e.
        /// </summary>
        private void Pan_PanUpdated(object sender, PanUpdatedEventArgs e)
        {
            // get event, its open event
            Pan?.Invoke(sender, e);
        }
        #endregion
    }
}
