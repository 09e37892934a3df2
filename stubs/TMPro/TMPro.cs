// Stand-in for TextMesh Pro (Unity text components): text and input fields that keep their values.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        /// <summary>
        /// The text is only stored, and no mesh is laid out or drawn, while TextMesh Pro rebuilds
        /// its mesh when the text changes.
        /// </summary>
        public virtual string text { get; set; } = "";

        public void SetText(string sourceText)
        {
            text = sourceText;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public class TMP_InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        public class SubmitEvent : UnityEvent<string>
        {
        }

        private string current = "";

        public OnChangeEvent onValueChanged { get; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; } = new SubmitEvent();

        public string text
        {
            get => current;
            set
            {
                if (current != (value ?? ""))
                {
                    current = value ?? "";
                    onValueChanged.Invoke(current);
                }
            }
        }
    }
}
