// Stand-in for the FFImageLoading.Forms package: CachedImage is a plain Xamarin.Forms Image.
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
    }
}
