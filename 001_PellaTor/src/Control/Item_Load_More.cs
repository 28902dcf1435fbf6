using PellaTor.Class;

namespace PellaTor.Control
{
    /// <summary>
    /// The "view more" button under a paged list: a Button_Action whose Status the list sets to
    /// Loading, Normal or Disabled, and whose Action asks for the next page.
    /// </summary>
    public class Item_Load_More : Button_Action
    {
        public Item_Load_More()
        {
            Type = "Dark";
            Icon = "\uE5CF";
            Title = new c_Function().GetTranslation("Label_View_More");
        }
    }
}
