namespace PellaTor.Class
{
    /// <summary>
    /// A dish of a restaurant menu; it carries the same fields as a product (Id, Title,
    /// Description, Img_Large, Price).
    /// </summary>
    public class c_Dish : c_Product
    {
    }
}
