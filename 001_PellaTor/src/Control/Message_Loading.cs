namespace PellaTor.Control
{
    /// <summary>
    /// The loading notice: a message whose icon is the wait sign.
    /// </summary>
    public class Message_Loading : Message_Message
    {
        public Message_Loading()
        {
            Type = "Loading";
            Icon = "\uE88B";
        }
    }
}
