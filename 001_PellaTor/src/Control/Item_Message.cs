namespace PellaTor.Control
{
    /// <summary>
    /// A message shown as an entry of a list (an empty list, a failed load), as Message_Message.
    /// </summary>
    public class Item_Message : Message_Message
    {
    }
}
