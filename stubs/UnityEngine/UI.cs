// Stand-in for Unity's UI components (UnityEngine.UI): plain state that the scripts set and read back; nothing is drawn.
using System;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
        // Each line (split at '\n') takes fontSize * 1.2.
        public float preferredHeight => string.IsNullOrEmpty(text) ? 0f : text.Split('\n').Length * fontSize * 1.2f;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
        public void SetNativeSize()
        {
            if (texture != null) GetComponent<RectTransform>().sizeDelta = new Vector2(texture.width, texture.height);
        }
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class Outline : Behaviour { }
}
