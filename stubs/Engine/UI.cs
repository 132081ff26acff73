// Stand-in for the engine's UI components (UnityEngine.UI): Text, Image, InputField, ScrollRect, AspectRatioFitter.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = new Color(1f, 1f, 1f, 1f);
        [SerializeField] Material m_Material;

        public Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual Material material { get { return m_Material; } set { m_Material = value; } }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";

        // Null is kept as the empty string.
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public class InputField : UIBehaviour
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [SerializeField] string m_Text = "";

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public OnValidateInput onValidateInput { get; set; }

        // Stand-in API: the host types s one character at a time, each through onValidateInput when it is
        // set, as the engine does for keyboard input; a character the validator turns into '\0' is dropped.
        public void TypeText(string s)
        {
            foreach (char typed in s)
            {
                char c = onValidateInput != null ? onValidateInput(m_Text, m_Text.Length, typed) : typed;
                if (c != '\0')
                    m_Text += c;
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        [SerializeField] RectTransform m_Content;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;

        // No layout runs here, so the scroll position is kept as the normalized value itself:
        // 0 is the left (horizontal) and the bottom (vertical), 1 the right and the top.
        Vector2 position = new Vector2(0f, 1f);

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }

        public float verticalNormalizedPosition
        {
            get { return position.y; }
            set { position = new Vector2(position.x, Mathf.Clamp01(value)); }
        }
    }

    public class AspectRatioFitter : UIBehaviour
    {
    }
}
