// Stand-in for the Unity engine's UI, events, event-system handlers and TextMeshPro (not the real
// packages): the components hold what the scripts set, and the host reads them to show the screen.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public interface IDropHandler
    {
        void OnDrop(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Component
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Slider : Component
    {
        /// <summary>
        /// This is a plain field in the stub, so nothing clamps it and no change event fires;
        /// Unity's Slider.value clamps to minValue..maxValue and raises onValueChanged.
        /// </summary>
        public float value;
    }

    public class Button : Component
    {
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;
    }

    /// <summary>Keeps each child centred on this object after every frame (the slots and pots hold one).</summary>
    public class HorizontalLayoutGroup : Component
    {
        /// <summary>
        /// Every child goes to the same centred point here, unlike Unity's HorizontalLayoutGroup,
        /// which lays its children out side by side.
        /// </summary>
        internal override void EngineTick()
        {
            foreach (Transform child in transform.children)
            {
                child.localPosition = Vector3.zero;
            }
        }
    }
}

namespace TMPro
{
    using UnityEngine;

    public enum TextAlignmentOptions
    {
        Center
    }

    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text = string.Empty;
        public float fontSize;
        public TextAlignmentOptions alignment;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
