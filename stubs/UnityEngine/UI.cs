// Stand-in for the Unity engine: the UI pieces the menus use, and pointer events delivered the
// way Unity's event system delivers them (pointer down, pointer up, click).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> _calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => _calls.Add(call);
        public void Invoke() => _calls.ForEach(c => c());
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }

    /// <summary>What the event system does for a pointer over an object: the handlers of its
    /// active and enabled components get the event.</summary>
    public static class PointerInput
    {
        public static void Down(GameObject target) => Each<IPointerDownHandler>(target, h => h.OnPointerDown(new PointerEventData()));
        public static void Up(GameObject target) => Each<IPointerUpHandler>(target, h => h.OnPointerUp(new PointerEventData()));
        public static void Click(GameObject target) => Each<IPointerClickHandler>(target, h => h.OnPointerClick(new PointerEventData()));

        private static void Each<T>(GameObject target, System.Action<T> send)
        {
            if (target == null || !target.activeInHierarchy) return;
            foreach (Behaviour b in target.components.OfType<Behaviour>().Where(b => b.enabled).ToList())
                if (b is T handler) send(handler);
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public enum Type { Simple, Sliced }
        public Sprite sprite;
        public Color color = Color.white;
        public Type type;
    }

    public class Text : Behaviour
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;
        public Color color = Color.black;
    }

    public class Button : Behaviour, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public bool interactable = true;
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable) onClick.Invoke();
        }
    }
}
