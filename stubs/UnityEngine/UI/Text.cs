// Stand-in for Unity's UI (UnityEngine.UI): Text, a label whose text the host's `tree` shows.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.black;
    }
}
