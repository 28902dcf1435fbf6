/*
 * Declares a subclass of the Xamarin.Forms Entry that adds no members or behavior.
 */
using Xamarin.Forms;
namespace PellaTor.CustomRenderer
{
    public class CustomEntry : Entry
    {
        public CustomEntry() { }
    }
}
