/*
 * Displays one step of a route as a view with four bindable string properties: Order, Duration,
 * Distance and Instruction. Each property's change callback pushes the new value into a named
 * child control created by InitializeComponent. Order goes to the Order property of ctl_Order,
 * while Duration and Distance are shown as plain text. Instruction is first converted from
 * HTML-like markup into plain text with line breaks.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Text.RegularExpressions;


namespace PellaTor.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Item_Direction : ContentView
    {
        public Item_Direction()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Each property is one-way with an empty-string default, so its callback runs only when a
        /// different value is set.
        /// </summary>
        public static readonly BindableProperty pOrder =
            BindableProperty.Create(
                nameof(Order),
                typeof(string),
                typeof(Item_Direction),
                string.Empty,
                BindingMode.OneWay,
                null,
                Order_Changed
            );
        public string Order
        {
            set { SetValue(pOrder, value); }
            get { return (string)GetValue(pOrder); }
        }
        public static readonly BindableProperty pDuration =
            BindableProperty.Create(
                nameof(Duration),
                typeof(string),
                typeof(Item_Direction),
                string.Empty,
                BindingMode.OneWay,
                null,
                Duration_Changed
            );
        public string Duration
        {
            set { SetValue(pDuration, value); }
            get { return (string)GetValue(pDuration); }
        }
        public static readonly BindableProperty pDistance =
            BindableProperty.Create(
                nameof(Distance),
                typeof(string),
                typeof(Item_Direction),
                string.Empty,
                BindingMode.OneWay,
                null,
                Distance_Changed
            );
        public string Distance
        {
            set { SetValue(pDistance, value); }
            get { return (string)GetValue(pDistance); }
        }
        public static readonly BindableProperty pInstruction =
            BindableProperty.Create(
                nameof(Instruction),
                typeof(string),
                typeof(Item_Direction),
                string.Empty,
                BindingMode.OneWay,
                null,
                Instruction_Changed
            );
        public string Instruction
        {
            set { SetValue(pInstruction, value); }
            get { return (string)GetValue(pInstruction); }
        }

        static void Order_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            // Set Text
            ((Item_Direction)bindable).ctl_Order.Order = (string)newValue;
        }
        static void Duration_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            // Set Text
            ((Item_Direction)bindable).ctl_Duration.Text= (string)newValue;
        }
        static void Distance_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            // Set Text
            ((Item_Direction)bindable).ctl_Distance.Text = (string)newValue;
        }
        static void Instruction_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            // Set Text
            Item_Direction Me = (Item_Direction)bindable;
            // The value must not be null, because the Replace calls below would throw.
            string Str_Instruction = (string)newValue;
            // The line-break markers must be turned into newlines before the generic tag strip, or
            // they would be deleted without leaving a break.
            Str_Instruction = Str_Instruction.Replace("<wbr/>", "\n");
            Str_Instruction = Str_Instruction.Replace("<div style=\"font-size:0.9em\">", "\n");
            // The lazy pattern removes each tag separately, and because "." skips newlines, it
            // cannot span the breaks inserted above. For example, "Turn <b>left</b> on
            // A/B<wbr/>St" becomes "Turn left on A B" and "St" on a new line.
            Str_Instruction = Regex.Replace(Str_Instruction, "<.*?>", string.Empty);
            // This runs after tag stripping, so the slashes in closing tags are already gone, and
            // only slashes in the visible text become spaces.
            Str_Instruction = Str_Instruction.Replace("/", " ");
            Me.lbl_Instruction.Text = Str_Instruction;
        }
    }
}
