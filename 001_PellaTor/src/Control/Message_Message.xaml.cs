using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PellaTor.Control
{
    /// <summary>
    /// A message block: icon, title and text, styled by Type ("Info", "Error", "Success"...).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Message_Message : ContentView
    {
        public static readonly BindableProperty pType = BindableProperty.Create("Type", typeof(string), typeof(Message_Message), string.Empty, propertyChanged: Type_Changed);
        public static readonly BindableProperty pIcon = BindableProperty.Create("Icon", typeof(string), typeof(Message_Message), string.Empty);
        public static readonly BindableProperty pTitle = BindableProperty.Create("Title", typeof(string), typeof(Message_Message), string.Empty);
        public static readonly BindableProperty pMessage = BindableProperty.Create("Message", typeof(string), typeof(Message_Message), string.Empty);

        private string ppType;

        public Message_Message()
        {
            InitializeComponent();
        }

        public string Type
        {
            get { return (string)GetValue(pType); }
            set { SetValue(pType, value); }
        }

        public string Icon
        {
            get { return (string)GetValue(pIcon); }
            set { SetValue(pIcon, value); }
        }

        public string Title
        {
            get { return (string)GetValue(pTitle); }
            set { SetValue(pTitle, value); }
        }

        public string Message
        {
            get { return (string)GetValue(pMessage); }
            set { SetValue(pMessage, value); }
        }

        private static void Type_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            Message_Message c = (Message_Message)bindable;
            c.ppType = (string)newValue;
            c.lbl_Icon.StyleClass = new[] { "Message_Message_Icon_" + c.ppType };
        }
    }
}
