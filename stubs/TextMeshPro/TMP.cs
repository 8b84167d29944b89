// Stands in for TextMesh Pro (TMPro): text components holding their text and alpha.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        [SerializeField] string m_text = "";
        [SerializeField] float m_alpha = 1f;

        public string text { get => m_text; set => m_text = value; }
        public float alpha { get => m_alpha; set => m_alpha = value; }
    }

    public class TextMeshPro : TMP_Text { }

    public class TextMeshProUGUI : TMP_Text { }
}
