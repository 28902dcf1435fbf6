using Xamarin.Forms;

namespace PellaTor.Control
{
    /// <summary>
    /// A hotel room row: the dish card, whose description shows the room and bed types.
    /// </summary>
    public class Item_Room : Item_Dish
    {
        public static readonly BindableProperty pType_Room = BindableProperty.Create("Type_Room", typeof(string), typeof(Item_Room), string.Empty, propertyChanged: Type_Changed);
        public static readonly BindableProperty pType_Bed = BindableProperty.Create("Type_Bed", typeof(string), typeof(Item_Room), string.Empty, propertyChanged: Type_Changed);

        public string Type_Room
        {
            get { return (string)GetValue(pType_Room); }
            set { SetValue(pType_Room, value); }
        }

        public string Type_Bed
        {
            get { return (string)GetValue(pType_Bed); }
            set { SetValue(pType_Bed, value); }
        }

        private static void Type_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            Item_Room c = (Item_Room)bindable;
            c.Description = c.Type_Room + " - " + c.Type_Bed;
        }
    }
}
