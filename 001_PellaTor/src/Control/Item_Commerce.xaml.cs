/*
 * A reusable list-item view for a hotel or restaurant entry, exposing bindable Id, Title,
 * Subtitle, URL_Image, Score and Category. Change callbacks copy Id and Category into private
 * fields and pass Score to the ctl_Content_Qualification child control. A tap runs Action_Tapped,
 * which uses the cached Id and Category to push the matching detail page and reports any exception
 * through the c_Message helper.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Item_Commerce : ContentView
    {
        /// <summary>
        /// Each item holds its own message helper, used only to show errors raised while
        /// navigating.
        /// </summary>
        Class.c_Message oMessage = new Class.c_Message();

        public Item_Commerce()
        {
            //  Build the component.
            InitializeComponent();
        }

        #region " Component methods and properties "

        //Properties.
        public static readonly BindableProperty pId = BindableProperty.Create("Id", typeof(int), typeof(Item_Commerce), default(int), BindingMode.OneWay, propertyChanged: Id_Changed);

        public int Id
        {
            get { return (int)GetValue(pId); }
            set { SetValue(pId, value); }
        }

        public static readonly BindableProperty pTitle = BindableProperty.Create("Title", typeof(string), typeof(Item_Commerce), string.Empty, BindingMode.OneWay);

        public string Title
        {
            get { return (string)GetValue(pTitle); }
            set { SetValue(pTitle, value); }
        }

        public static readonly BindableProperty pSubtitle = BindableProperty.Create("Subtitle", typeof(string), typeof(Item_Commerce), string.Empty, BindingMode.OneWay);

        public string Subtitle
        {
            get { return (string)GetValue(pSubtitle); }
            set { SetValue(pSubtitle, value); }
        }

        public static readonly BindableProperty pURL_Image = BindableProperty.Create("URL_Image", typeof(string), typeof(Item_Commerce), string.Empty, BindingMode.OneWay);

        public string URL_Image
        {
            get { return (string)GetValue(pURL_Image); }
            set { SetValue(pURL_Image, value); }
        }

        /// <summary>
        /// Score_Changed writes straight into the child control, which exists because the
        /// constructor has already run InitializeComponent. A Score of 0.0 equals the default and
        /// leaves the child's own value untouched.
        /// </summary>
        public static readonly BindableProperty pScore = BindableProperty.Create("Score", typeof(double), typeof(Item_Commerce), default(double), BindingMode.OneWay, propertyChanged: Score_Changed);

        public double Score
        {
            get { return (double)GetValue(pScore); }
            set { SetValue(pScore, value); }
        }

        public static readonly BindableProperty pCategory = BindableProperty.Create("Category", typeof(Class.e_MapItem), typeof(Item_Commerce), null, BindingMode.OneWay, propertyChanged: Category_Changed);

        public Class.e_MapItem Category
        {
            get { return (Class.e_MapItem)GetValue(pCategory); }
            set { SetValue(pCategory, value); }
        }
        /// <summary>
        /// Mirrors Category, so Action_Tapped reads a plain field instead of calling GetValue.
        /// </summary>
        private Class.e_MapItem ppCategory;

        //Private members.
        private int ppId;

        //Private methods.
        private static void Id_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            //  Update the property's value.
            Item_Commerce o = (Item_Commerce)bindable;
            o.ppId = (int)newValue;
        }
        private static void Score_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            //  Update the property's value.
            Item_Commerce o = (Item_Commerce)bindable;
            // Forwards the score, for example 4.5, to the child control on each change.
            o.ctl_Content_Qualification.Score = (double)newValue;
        }
        private static void Category_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            //  Update the property's value.
            Item_Commerce o = (Item_Commerce)bindable;
            o.ppCategory = (Class.e_MapItem)newValue;
        }

        #endregion

        #region " Private methods "

        //Private methods.
        public async void Action_Tapped(System.Object sender, EventArgs e)
        {
            //  Navigate to the object's page.
            try
            {
                // Only HOTEL and RESTAURANT lead anywhere. A tap on an item with any other
                // category does nothing.
                switch (ppCategory)
                {
                    case Class.e_MapItem.HOTEL:
                        // The detail page receives the cached ppId. It is 0 if Id was never bound
                        // to a non-zero value.
                        await Navigation.PushAsync(new View.v_Commerce_Hotel(ppId));
                        break;
                    case Class.e_MapItem.RESTAURANT:
                        await Navigation.PushAsync(new View.v_Commerce_Restaurant(ppId));
                        break;
                }
            }
            catch (Exception ex)
            {
                // Because the handler is async void, this catch is the only place where a failure
                // to build or push the page is reported.
                await oMessage.Message_Error(ex);
            }
        }
        #endregion
    }
}
