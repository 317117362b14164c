// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems):
// texts, images, buttons and sliders that keep their state; a button's onClick runs its listeners.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> Listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => Listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction Call in Listeners.ToArray())
            {
                Call();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    // Nothing of the UI covers the game world here, so the pointer is never over it.
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current => FindObjectOfType<EventSystem>();

        public bool IsPointerOverGameObject() => false;
        public bool IsPointerOverGameObject(int pointerId) => false;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public Image image;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        public float value;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }
}
