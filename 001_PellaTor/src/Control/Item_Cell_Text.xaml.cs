/*
 * A reusable view that exposes a label, text, icon flag, integer value and pressed flag as two-way
 * bindable properties, keeps a private copy of the value in step with the bound one, and on tap
 * marks itself pressed before raising its Action event.
 */
using Syncfusion.SfCalendar.XForms;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Item_Cell_Text : ContentView
    {
        public Item_Cell_Text()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Raised by Action_Tapped with the tap's original sender and arguments; stays silent when
        /// nobody subscribes.
        /// </summary>
        public event EventHandler Action;
        public static readonly BindableProperty pLabel = BindableProperty.Create(propertyName: "Label", returnType: typeof(string), declaringType: typeof(Item_Cell_Text), defaultValue: string.Empty, defaultBindingMode: BindingMode.TwoWay,propertyChanged:null);
        public string Label { get { return (string)GetValue(pLabel); } set { SetValue(pLabel, value); } }

        public static readonly BindableProperty pText = BindableProperty.Create(propertyName: "Text", returnType: typeof(string), declaringType: typeof(Item_Cell_Text), defaultValue: string.Empty, defaultBindingMode: BindingMode.TwoWay, propertyChanged: null);
        public string Text { get { return (string)GetValue(pText); } set { SetValue(pText, value); } }
        /// <summary>
        /// Defaults to true, so the icon setting starts on until a binding or caller sets it false.
        /// </summary>
        public static readonly BindableProperty pShow_Icon = BindableProperty.Create(propertyName: "Show_Icon", returnType: typeof(bool), declaringType: typeof(Item_Cell_Text), defaultValue: true, defaultBindingMode: BindingMode.TwoWay, propertyChanged: null);
        public bool Show_Icon { get { return (bool)GetValue(pShow_Icon); } set { SetValue(pShow_Icon, value); } }
        public static readonly BindableProperty pValue = BindableProperty.Create(propertyName: "Value", returnType: typeof(int), declaringType: typeof(Item_Cell_Text), defaultValue: 0, defaultBindingMode: BindingMode.TwoWay, propertyChanged: Value_Changed);
        int ppValue;
        /// <summary>
        /// Runs on each change of Value and stores the new value in ppValue through
        /// Convert.ToInt32.
        /// </summary>
        private static void Value_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as Item_Cell_Text).ppValue = Convert.ToInt32(newValue);
        }
        public int Value { get { return (int)GetValue(pValue); } set { SetValue(pValue, value); } }
        /// <summary>
        /// Starts false; this class only ever sets it to true.
        /// </summary>
        public static readonly BindableProperty pPress = BindableProperty.Create(propertyName: "Press", returnType: typeof(bool), declaringType: typeof(Item_Cell_Text), defaultValue: false, defaultBindingMode: BindingMode.TwoWay, propertyChanged: null);
        public bool Press { get { return (bool)GetValue(pPress); } set { SetValue(pPress, value); } }
        public async void Action_Tapped(object sender, EventArgs e)
        {
            // Press is set before the event fires, so handlers and two-way bindings already see it
            // as true.
            Press = true;
            Action?.Invoke(sender, e);
        }
    }
}
