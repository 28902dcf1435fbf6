/*
 * Renders one category tile whose look is driven by bindable properties, and reports taps to a
 * listener. Setting Id, Type or Status copies the new value into a private field through a changed
 * callback. Only a Status change then reapplies style classes to the frame and title label,
 * choosing them from the status and, for "Select", from the cached Type. Because of that, Type
 * must already hold its value when Status changes, or a selected tile keeps its earlier styles. A
 * tap sets Press to true and forwards the tap to the Action event.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Item_Category : ContentView
    {
        /// <summary>
        /// Copies of the bindable values, written only by the changed callbacks, so Status_Set
        /// reads the latest value that differed from the one before it.
        /// </summary>
        private int ppId;
        private int ppType;
        private string ppStatus;
        public Item_Category()
        {
            InitializeComponent();
        }

        #region Event
        /// <summary>
        /// Raised from Action_Tapped with the tap's own sender and arguments, after Press has
        /// already been set.
        /// </summary>
        public event EventHandler Action;
        #endregion Event

        #region Property
        public int Id
        {
            get { return (int)GetValue(pId); }
            set { SetValue(pId, value); }
        }
        public string Title
        {
            get { return (string)GetValue(pTitle); }
            set { SetValue(pTitle, value); }
        }
        public string URL_Image
        {
            get { return (string)GetValue(pURL_Image); }
            set { SetValue(pURL_Image, value); }
        }
        public int Type
        {
            get { return (int)GetValue(pType); }
            set { SetValue(pType, value); }
        }
        public string Status
        {
            get { return (string)GetValue(pStatus); }
            set { SetValue(pStatus, value); }
        }
        /// <summary>
        /// Inside this class only Action_Tapped writes this, and only to true; nothing here clears
        /// it, so a bound source must reset it through the two-way binding.
        /// </summary>
        public bool Press
        {
            get { return (bool)GetValue(pPress); }
            set { SetValue(pPress, value); }
        }
        #endregion Property

        #region BindableProperty
        /// <summary>
        /// All six properties bind two-way by default, so values the control sets itself, such as
        /// Press, flow back to the bound source. Only Id, Type and Status register changed
        /// callbacks.
        /// </summary>
        public static readonly BindableProperty pId =
            BindableProperty.Create("Id", typeof(int), typeof(Item_Category), 0, BindingMode.TwoWay, null, Id_Changed);
        public static readonly BindableProperty pTitle =
            BindableProperty.Create("Title", typeof(string), typeof(Item_Category), string.Empty, BindingMode.TwoWay, null, null);
        public static readonly BindableProperty pURL_Image =
            BindableProperty.Create("URL_Image", typeof(string), typeof(Item_Category), string.Empty, BindingMode.TwoWay, null, null);
        public static readonly BindableProperty pType =
            BindableProperty.Create("Type", typeof(int), typeof(Item_Category), null, BindingMode.TwoWay, null, Type_Changed);
        public static readonly BindableProperty pStatus =
            BindableProperty.Create("Status", typeof(string), typeof(Item_Category), string.Empty, BindingMode.TwoWay, null, Status_Changed);
        public static readonly BindableProperty pPress =
            BindableProperty.Create("Press", typeof(bool), typeof(Item_Category), false, BindingMode.TwoWay, null, null);
        #endregion BindableProperty

        #region BindableProperty_Changed...
        /// <summary>
        /// Xamarin.Forms calls these callbacks only when the new value differs from the old one, so
        /// assigning an equal value leaves the cached field and the styles untouched.
        /// </summary>
        private static void Id_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            ((Item_Category)bindable).ppId = (int)newValue;
        }
        /// <summary>
        /// Only caches the type and does not restyle, so changing Type on a tile already in Select
        /// keeps the old numbered classes until Status changes again.
        /// </summary>
        private static void Type_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            ((Item_Category)bindable).ppType = (int)newValue;
        }
        /// <summary>
        /// The status is cached before Status_Set runs because that method reads ppStatus, not the
        /// property, and must see the new value.
        /// </summary>
        private static void Status_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            ((Item_Category)bindable).ppStatus = (string)newValue;
            ((Item_Category)bindable).Status_Set();
        }

        /// <summary>
        /// Assigns a fresh one-element StyleClass array to frm_Content and lbl_Title, replacing
        /// whatever classes they held. Any status other than Normal or Select leaves both controls
        /// as they were.
        /// </summary>
        private void Status_Set()
        {
            switch (ppStatus)
            {
                // The class names are built from the status text itself, giving
                // Item_Category_Content_Normal and Item_Category_Label_Normal.
                case "Normal":
                    frm_Content.StyleClass = new string[] { "Item_Category_Content_" + ppStatus };
                    lbl_Title.StyleClass = new string[] { "Item_Category_Label_" + ppStatus };
                    break;
                case "Select":
                    // Example: Type 4 with Status Select yields Item_Category_Content_4 and
                    // Item_Category_Label_4. A type outside 1 to 13, such as 0, matches no case
                    // and leaves the previous classes in place.
                    switch (ppType)
                    {
                        case 1:
                            frm_Content.StyleClass = new string[] { "Item_Category_Content_1" };
                            lbl_Title.StyleClass = new string[] { "Item_Category_Label_1" };
                            break;
                        case 2:
                            frm_Content.StyleClass = new string[] { "Item_Category_Content_2" };
                            lbl_Title.StyleClass = new string[] { "Item_Category_Label_2" };
                            break;
                        case 3:
                            frm_Content.StyleClass = new string[] { "Item_Category_Content_3" };
                            lbl_Title.StyleClass = new string[] { "Item_Category_Label_3" };
                            break;
                        case 4:
                            frm_Content.StyleClass = new string[] { "Item_Category_Content_4" };
                            lbl_Title.StyleClass = new string[] { "Item_Category_Label_4" };
                            break;
                        case 5:
                            frm_Content.StyleClass = new string[] { "Item_Category_Content_5" };
                            lbl_Title.StyleClass = new string[] { "Item_Category_Label_5" };
                            break;
                        case 6:
                            frm_Content.StyleClass = new string[] { "Item_Category_Content_6" };
                            lbl_Title.StyleClass = new string[] { "Item_Category_Label_6" };
                            break;
                        case 7:
                            frm_Content.StyleClass = new string[] { "Item_Category_Content_7" };
                            lbl_Title.StyleClass = new string[] { "Item_Category_Label_7" };
                            break;
                        case 8:
                            frm_Content.StyleClass = new string[] { "Item_Category_Content_8" };
                            lbl_Title.StyleClass = new string[] { "Item_Category_Label_8" };
                            break;
                        case 9:
                            frm_Content.StyleClass = new string[] { "Item_Category_Content_9" };
                            lbl_Title.StyleClass = new string[] { "Item_Category_Label_9" };
                            break;
                        case 10:
                            frm_Content.StyleClass = new string[] { "Item_Category_Content_10" };
                            lbl_Title.StyleClass = new string[] { "Item_Category_Label_10" };
                            break;
                        case 11:
                            frm_Content.StyleClass = new string[] { "Item_Category_Content_11" };
                            lbl_Title.StyleClass = new string[] { "Item_Category_Label_11" };
                            break;
                        case 12:
                            frm_Content.StyleClass = new string[] { "Item_Category_Content_12" };
                            lbl_Title.StyleClass = new string[] { "Item_Category_Label_12" };
                            break;
                        case 13:
                            frm_Content.StyleClass = new string[] { "Item_Category_Content_13" };
                            lbl_Title.StyleClass = new string[] { "Item_Category_Label_13" };
                            break;
                    }
                    break;
            }
        }
        #endregion BindableProperty_Changed...

        #region Action_Event
        /// <summary>
        /// Press is set before the event is raised so handlers already see it as true; the event
        /// passes on the original sender rather than this control.
        /// </summary>
        public async void Action_Tapped(object sender, EventArgs e)
        {
            Press = true;
            Action?.Invoke(sender, e);
        }
        #endregion Action_Event
    }
}
