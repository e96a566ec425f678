// Stand-in for FFImageLoading.Compat.Maui's CachedImage: the image view the profile pages show.
using Microsoft.Maui.Controls;

namespace FFImageLoading.Maui
{
    public class CachedImage : Image
    {
    }
}
