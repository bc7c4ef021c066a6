// Stand-in for Unity's UI package (UnityEngine.UI and UnityEngine.EventSystems), which is not here: the
// called members, plus Button.onClick and OnPointerClick, through which the start presses a button.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";

        public Color color = Color.white;
    }

    public class Image : Behaviour
    {
        float fill = 1f;

        public Sprite sprite;

        public Color color = Color.white;

        public float fillAmount
        {
            get => fill;
            set => fill = Mathf.Clamp01(value);
        }
    }

    public class Button : Behaviour
    {
        public bool interactable = true;

        public System.Action onClick;

        // A button that is hidden or not interactable does nothing.
        public void OnPointerClick()
        {
            if (interactable && gameObject.activeInHierarchy)
            {
                onClick?.Invoke();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current = new EventSystem();

        // Set by the start while its touch is on a UI button.
        public bool pointerOverUI;

        public bool IsPointerOverGameObject() => pointerOverUI;
    }
}
