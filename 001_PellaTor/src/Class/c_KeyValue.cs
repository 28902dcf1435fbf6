/*
 * Pairs one string key with one string value.
 */
namespace PellaTor.Class
{
    public class c_KeyValue
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
