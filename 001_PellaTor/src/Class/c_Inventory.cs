/*
 * Holds one stock entry for a product variant: size, color as hex value, code and label, and
 * quantity.
 */
namespace PellaTor.Class
{
    public class c_Inventory
    {
        public int Id { get; set; }
        public string Product_Size { get; set; }
        public string Product_ColorHexa { get; set; }
        public string Product_ColorCode { get; set; }
        public string Product_ColorLabel { get; set; }
        public int Product_Quantity { get; set; }
    }
}
