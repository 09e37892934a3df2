// Stand-in for the Unity engine's UI (uGUI): plain components that keep their values and raise their events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public virtual Material material { get; set; }
        public virtual Material materialForRendering => material;
        public RectTransform rectTransform => (RectTransform) transform;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }

        public void SetNativeSize()
        {
            if (texture != null)
            {
                rectTransform.sizeDelta = new Vector2(texture.width, texture.height);
            }
        }
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        // Interactable unless a parent CanvasGroup turns interaction off.
        public bool IsInteractable()
        {
            // Every CanvasGroup up the parent chain counts here. In uGUI, a group with
            // ignoreParentGroups set stops the walk, so the groups above it no longer apply.
            for (var t = transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && !group.interactable)
                {
                    return false;
                }
            }
            return interactable;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        /// <summary>
        /// The pointer data is ignored here, so any button counts as a click; uGUI's Button reacts
        /// only to the left button.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && IsInteractable())
            {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool on;

        public ToggleEvent onValueChanged { get; } = new ToggleEvent();

        public bool isOn
        {
            get => on;
            set
            {
                if (on != value)
                {
                    on = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && IsInteractable())
            {
                isOn = !isOn;
            }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float current;

        public SliderEvent onValueChanged { get; } = new SliderEvent();
        /// <summary>
        /// Changing minValue or maxValue here does not re-clamp the current value, unlike uGUI.
        /// There is also no whole-numbers rounding.
        /// </summary>
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1;

        public float value
        {
            get => current;
            set
            {
                var clamped = Math.Min(Math.Max(value, minValue), maxValue);
                if (current != clamped)
                {
                    current = clamped;
                    onValueChanged.Invoke(clamped);
                }
            }
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        public class SubmitEvent : UnityEvent<string>
        {
        }

        private string current = "";

        public OnChangeEvent onValueChanged { get; } = new OnChangeEvent();
        /// <summary>
        /// Nothing in this stub ever raises onEndEdit. In uGUI, it fires when editing ends.
        /// </summary>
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

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; set; }
        }

        public class DropdownEvent : UnityEvent<int>
        {
        }

        private int current;

        public List<OptionData> options { get; set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; } = new DropdownEvent();

        public int value
        {
            get => current;
            // The index is not clamped to the options here, and it is stored even when the list is
            // empty. uGUI's Dropdown clamps the value to the option range and ignores sets while
            // there are no options.
            set
            {
                if (current != value)
                {
                    current = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        // Nothing is drawn: the caption is the selected option's text.
        public void RefreshShownValue()
        {
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        public RectTransform content;
        public Scrollbar verticalScrollbar;

        public bool vertical { get; set; } = true;
        public Vector2 velocity { get; set; }
        public float verticalNormalizedPosition { get; set; } = 1;
        public ScrollRectEvent onValueChanged { get; } = new ScrollRectEvent();
    }

    public class Scrollbar : Selectable
    {
    }

    public class LayoutElement : UIBehaviour
    {
        public float preferredWidth { get; set; } = -1;
        public float preferredHeight { get; set; } = -1;
    }

    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    // No layout engine: sizes stay as set.
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}
