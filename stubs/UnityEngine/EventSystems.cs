// Stand-in for the Unity engine: UnityEngine.EventSystems, the pointer callbacks that the input
// device delivers to UI components.
using System;
using System.Linq;

namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components, with the engine messages as overridable methods.</summary>
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable()
        {
        }

        protected virtual void Start()
        {
        }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    /// <summary>The scene's event system; current is the one last enabled.</summary>
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; private set; }

        protected override void OnEnable()
        {
            current = this;
        }

        public bool IsPointerOverGameObject()
        {
            return InputDevice.current.overUI;
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            // The pointer id is ignored, so every id gets the single input device's answer, where
            // Unity checks the pointer with that id.
            return IsPointerOverGameObject();
        }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    /// <summary>Delivers a callback to the first object, from the target up, that handles it.</summary>
    internal static class ExecuteEvents
    {
        /// <summary>
        /// Unlike Unity's ExecuteEvents.Execute, which calls only the target's own handlers and
        /// returns a bool, this walks up the parents to the first object with an enabled handler
        /// and returns nothing.
        /// </summary>
        public static void Execute<T>(GameObject target, Action<T> call) where T : IEventSystemHandler
        {
            for (Transform t = target ? target.transform : null; t != null; t = t.parent)
            {
                T[] handlers = t.gameObject.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();
                if (handlers.Length == 0)
                    continue;
                foreach (T handler in handlers)
                {
                    try
                    {
                        call(handler);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
                return;
            }
        }
    }
}
