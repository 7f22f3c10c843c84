// Stand-in for the game engine's UI components (UnityEngine.UI); nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text { get; set; }
    }

    public class Image : MonoBehaviour
    {
        public float fillAmount { get; set; } = 1f;
    }

    public class Button : MonoBehaviour
    {
    }

    public class RawImage : MonoBehaviour
    {
        public Texture texture { get; set; }
    }
}
