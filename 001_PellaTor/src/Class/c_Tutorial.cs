/*
 * Plain data holder for one tutorial entry: an image address, a title and a description, each kept
 * in a private field and exposed through a get/set property with no checks or conversion.
 */
namespace PellaTor.Class
{
    public class c_Tutorial
    {
        private string pURL_Image;
        private string pTitle;
        private string pDescription;

        public string URL_Image
        {
            get
            {
                return pURL_Image;
            }
            set
            {
                pURL_Image = value;
            }
        }

        public string Title
        {
            get
            {
                return pTitle;
            }
            set
            {
                pTitle = value;
            }
        }

        public string Description
        {
            get
            {
                return pDescription;
            }
            set
            {
                pDescription = value;
            }
        }
    }
}
