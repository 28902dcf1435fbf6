/*
 * Pairs a service name with an image URL, as listed in c_Room.lServices.
 */
namespace PellaTor.Class
{
    public class c_Service
    {
        public string Name { get; set; }
        public string UrlImage { get; set; }
    }
}
