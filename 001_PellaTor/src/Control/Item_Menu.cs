using System;
using Xamarin.Forms;

namespace PellaTor.Control
{
    /// <summary>
    /// A restaurant menu tile: the large gallery tile with the menu's Id; a tap opens the menu's
    /// dishes.
    /// </summary>
    public class Item_Menu : Item_Gallery_Large
    {
        public static readonly BindableProperty pId = BindableProperty.Create("Id", typeof(int), typeof(Item_Menu), 0, propertyChanged: Id_Changed);

        private int ppId;

        public Item_Menu()
        {
            TapGestureRecognizer oTap = new TapGestureRecognizer();
            oTap.Tapped += Action_Tapped;
            GestureRecognizers.Add(oTap);
        }

        public int Id
        {
            get { return (int)GetValue(pId); }
            set { SetValue(pId, value); }
        }

        private static void Id_Changed(BindableObject bindable, object oldValue, object newValue)
        {
            ((Item_Menu)bindable).ppId = (int)newValue;
        }

        public async void Action_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new PellaTor.View.v_Commerce_Restaurant_Dish_List(ppId));
        }
    }
}
