/*
 * A Xamarin.Forms content view with two string bindable properties, Type and Order. Setting Type
 * fires a static change callback that stores the new value and restyles three named XAML children
 * (border, content and label) with style classes chosen for "Route" or "Direction". Order has no
 * change callback here.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Content_Order : ContentView
    {
        /// <summary>
        /// Copy of the latest Type value, written by Type_Changed before Type_Set reads it.
        /// </summary>
        private string ppType;
        
        public Content_Order()
        {
            InitializeComponent();
        }

        #region Bindable Properties
        /// <summary>
        /// Registered under the name "Type" with an empty-string default and one-way binding;
        /// Type_Changed runs when the value changes.
        /// </summary>
        public static readonly BindableProperty pType = BindableProperty.Create("Type",
            typeof(string), typeof(Content_Order), string.Empty,
            BindingMode.OneWay, null, Type_Changed);

        /// <summary>
        /// Has no change callback, so setting Order never restyles the control.
        /// </summary>
        public static readonly BindableProperty pOrder = BindableProperty.Create("Order",
            typeof(string), typeof(Content_Order), string.Empty,
            BindingMode.OneWay);
        #endregion

        #region Getter & Setter
        public string Type
        {
            get { return (string)GetValue(pType); }
            set { SetValue(pType, value); }
        }
        public string Order
        {
            get { return (string)GetValue(pOrder); }
            set { SetValue(pOrder, value); }
        }
        #endregion

        #region Methods
        private static void Type_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            Content_Order control = (Content_Order)bindable;
            control.ppType = (string)newValue;

            control.Type_Set();
        }
        private void Type_Set()
        {
            // Any other value, including the empty default, leaves the current style classes as
            // they are.
            switch(ppType)
            {
                case "Route":
                    // Each assignment replaces the whole class list rather than adding to it, so
                    // switching from Direction to Route drops the Direction classes.
                    this.ctl_Border.StyleClass = new List<string> { "Content_Order_Border_Route" };
                    this.ctl_Content.StyleClass = new List<string> { "Content_Order_Content_Route" };
                    this.ctl_Label.StyleClass = new List<string> { "Content_Order_Label_Route" };
                    break;
                case "Direction":
                    this.ctl_Border.StyleClass = new List<string> { "Content_Order_Border_Direction" };
                    this.ctl_Content.StyleClass = new List<string> { "Content_Order_Content_Direction" };
                    this.ctl_Label.StyleClass = new List<string> { "Content_Order_Label_Direction" };
                    break;
            }
        }
        #endregion
    }
}
