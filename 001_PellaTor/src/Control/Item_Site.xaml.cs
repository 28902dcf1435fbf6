/*
 * Shows one site as a reusable list entry whose bindable properties are copied into child controls
 * and private fields. Setting Score or Lock pushes the value straight into the qualification and
 * lock child views, and setting Id caches it in ppId, which both tap handlers read. Tapping the
 * action opens the site page for that id. Tapping delete assigns the id to a c_Site instance,
 * calls its Local_Delete and then pops the current page off the navigation stack.
 */
using PellaTor.Class;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Item_Site : Xamarin.Forms.ContentView
    {
        /// <summary>
        /// TwoWay mode lets a bound source receive values this control writes back. Id_Changed
        /// copies each new Id into ppId so the handlers below act on the latest bound value.
        /// </summary>
        public static readonly BindableProperty pId = BindableProperty.Create(nameof(Id), typeof(int), typeof(Item_Site), default(int), defaultBindingMode: BindingMode.TwoWay, propertyChanged: Id_Changed);
        public static readonly BindableProperty pTitle = BindableProperty.Create(nameof(Title), typeof(string), typeof(Item_Site), string.Empty, defaultBindingMode: BindingMode.TwoWay);
        public static readonly BindableProperty pSubtitle = BindableProperty.Create(nameof(Subtitle), typeof(string), typeof(Item_Site), string.Empty, defaultBindingMode: BindingMode.TwoWay);
        public static readonly BindableProperty pURL_Image = BindableProperty.Create(nameof(URL_Image), typeof(string), typeof(Item_Site), string.Empty, defaultBindingMode: BindingMode.TwoWay);
        public static readonly BindableProperty pScore = BindableProperty.Create(nameof(Score), typeof(double), typeof(Item_Site), default(double), defaultBindingMode: BindingMode.TwoWay, propertyChanged: Score_Changed);
        /// <summary>
        /// Lock and Local pass no default value, so they start at the type defaults 0 and false.
        /// </summary>
        public static readonly BindableProperty pLock = BindableProperty.Create(nameof(Lock), typeof(int), typeof(Item_Site), defaultBindingMode: BindingMode.TwoWay, propertyChanged: Lock_Changed);
        public static readonly BindableProperty pLocal = BindableProperty.Create(nameof(Local), typeof(bool), typeof(Item_Site), defaultBindingMode: BindingMode.TwoWay, propertyChanged: Local_Changed);
        private int ppId;
        private bool ppLocal;

        /// <summary>
        /// The same c_Site instance serves every deletion; its Id is overwritten before each
        /// Local_Delete call.
        /// </summary>
        private c_Site oSite = new c_Site();

        public Item_Site()
        {
            InitializeComponent();
        }

        public int Id
        {
            set { SetValue(pId, value); }
            get { return (int)GetValue(pId); }
        }
        public string Title
        {
            set { SetValue(pTitle, value); }
            get { return (string)GetValue(pTitle); }
        }
        public string Subtitle
        {
            set { SetValue(pSubtitle, value); }
            get { return (string)GetValue(pSubtitle); }
        }
        public string URL_Image
        {
            set { SetValue(pURL_Image, value); }
            get { return (string)GetValue(pURL_Image); }
        }
        public double Score
        {
            set { SetValue(pScore, value); }
            get { return (double)GetValue(pScore); }
        }
        public int Lock
        {
            set { SetValue(pLock, value); }
            get { return (int)GetValue(pLock); }
        }
        public bool Local
        {
            set { SetValue(pLocal, value); }
            get { return (bool)GetValue(pLocal); }
        }
        static void Id_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            // The cast holds because these callbacks are registered only on properties owned by
            // Item_Site.
            Item_Site oItem_Site = (Item_Site)bindable;
            oItem_Site.ppId = (int)newValue;
        }
        static void Score_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            Item_Site oItem_Site = (Item_Site)bindable;
            // Forwarding here updates the child rating view whenever Score changes, without a
            // binding of its own.
            oItem_Site.ctl_Content_Qualification.Score = (double)newValue;
        }
        static void Lock_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            Item_Site oItem_Site = (Item_Site)bindable;
            oItem_Site.ctl_Content_Lock.Lock = (int)newValue;
        }
        static void Local_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            Item_Site oItem_Site = (Item_Site)bindable;
            oItem_Site.ppLocal = (bool)newValue;
        }
        async private void Site_Delete()
        {
            // Id must be set before Local_Delete so the call targets this item's site; PopAsync
            // starts only after Local_Delete returns.
            oSite.Id = ppId;
            oSite.Local_Delete();
            await Navigation.PopAsync();
        }
        async public void Action_Tapped(object sender, EventArgs e)
        {
            // ppId holds the value last passed through Id_Changed, so before any Id is set the
            // page opens with 0.
            await Navigation.PushAsync(new View.v_Site(ppId));
        }
        async public void Delete_Tapped(object sender, EventArgs e)
        {
            Site_Delete();
        }
    }
}
