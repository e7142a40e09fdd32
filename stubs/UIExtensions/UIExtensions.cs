// Stand-in for Unity UI Extensions (UnityEngine.UI.Extensions): the text effects src recolours, as plain components
// holding their colours (nothing is drawn here).
namespace UnityEngine.UI.Extensions
{
    public class Gradient : MonoBehaviour
    {
        public Color Vertex1;
        public Color Vertex2;
    }

    public class NicerOutline : MonoBehaviour
    {
        public Color effectColor;
    }
}
