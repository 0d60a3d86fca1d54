// Stand-in for Unity's UI controls (Selectable, Button, Slider, InputField, SpriteState): they hold their values; a click on an interactable button runs its onClick listeners.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct SpriteState
    {
        public Sprite pressedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        Graphic target;
        public bool interactable { get; set; } = true;
        public SpriteState spriteState { get; set; }

        // Unset, it is the Graphic on the same object, as the editor sets it when the control is added.
        public Graphic targetGraphic { get => target ??= GetComponent<Graphic>(); set => target = value; }
        public Image image { get => targetGraphic as Image; set => targetGraphic = value; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        // A tap delivered by the host: only an active, interactable button reacts.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        float current;
        public float minValue = 0f, maxValue = 1f;
        public float value { get => current; set => current = Mathf.Clamp(value, minValue, maxValue); }
    }

    public class InputField : Selectable
    {
        string value = "";
        public string text { get => value; set => this.value = value ?? ""; }
    }
}
