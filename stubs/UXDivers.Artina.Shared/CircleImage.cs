// Stands in for the Grial UI kit's UXDivers.Artina.Shared.CircleImage: an Image its platform renderer clips to a
// circle. Without a renderer it is a plain Forms Image.
using Xamarin.Forms;

namespace UXDivers.Artina.Shared
{
    public class CircleImage : Image
    {
    }
}
