// Stand-in for Garvotor.UI (UI components): only the members this game calls. An image drawn mirrored.
namespace Garvotor.UI
{
    public class ImageMirror : UnityEngine.UI.Image
    {
    }
}
