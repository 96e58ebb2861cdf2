// Stand-in for Unity's UI, scene management and event-system types that the scripts use.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        [SerializeField]
        string m_Text = "";

        public virtual string text
        {
            get { return m_Text; }
            // Stores the value as given, null included, unlike Unity's Text, which turns null into
            // an empty string and marks the graphic for redraw on a change.
            set { m_Text = value; }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }

    public class Toggle : MonoBehaviour
    {
        public bool isOn;
    }

    public class Scrollbar : MonoBehaviour
    {
        public float value;
    }

    public class Button : MonoBehaviour { }

    public class GridLayoutGroup : MonoBehaviour
    {
        public Vector2 cellSize;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame, as in Unity.</summary>
        public static void LoadScene(string sceneName)
        {
            Engine.PendingScene = sceneName;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
}
