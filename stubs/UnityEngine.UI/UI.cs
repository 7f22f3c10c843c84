// Stand-in for the game engine's UI components (UnityEngine.UI); nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        private string m_text = "";

        // As the engine's: null is kept as ""
        public string text { get => m_text; set => m_text = value ?? ""; }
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
