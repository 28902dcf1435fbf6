using Xamarin.Forms;

namespace PellaTor.Control
{
    /// <summary>
    /// A countdown message: the seconds left stand where the icon of a message stands.
    /// </summary>
    public class Message_Counter : Message_Message
    {
        public static readonly BindableProperty pCounter = BindableProperty.Create("Counter", typeof(string), typeof(Message_Counter), string.Empty, propertyChanged: Counter_Changed);

        public Message_Counter()
        {
            Type = "Panic";
        }

        public string Counter
        {
            get { return (string)GetValue(pCounter); }
            set { SetValue(pCounter, value); }
        }

        private static void Counter_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            ((Message_Counter)bindable).Icon = (string)newValue;
        }
    }
}
