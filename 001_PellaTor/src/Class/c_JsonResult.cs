/*
 * Envelope of an API reply; c_Language reads success and parses data, which is left untyped here.
 */
namespace PellaTor.Class
{
    public class c_JsonResult
    {
        public int code { get; set; }
        public bool success { get; set; }
        public string message { get; set; }
        public object data { get; set; }
        public int data_count { get; set; }
        public object error { get; set; }
    }
}
