// Stand-in for the Unity engine: the input device. The host or a test queues what the player does,
// one state per frame (InputDevice.Enqueue); Input, Physics.Raycast and the event-system callbacks
// report it to the game's own input code.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// The pointer, keyboard and what lies under the pointer, as set by the host or a test.
    /// </summary>
    public static class InputDevice
    {
        /// <summary>What the device does during one frame.</summary>
        public sealed class State
        {
            /// <summary>The main button (or finger) is down.</summary>
            public bool pressed;
            /// <summary>Screen position of the pointer.</summary>
            public Vector3 position;
            public KeyCode key;
            public float scroll;
            /// <summary>The UI object under the pointer, if any.</summary>
            public GameObject overUI;
            /// <summary>The map object a ray from the pointer hits, and where.</summary>
            public Transform hit;
            public Vector3 hitPoint;

            public State Next()
            {
                return new State { pressed = pressed, position = position, key = key, overUI = overUI, hit = hit, hitPoint = hitPoint };
            }
        }

        private static readonly Queue<State> _queue = new Queue<State>();
        private static GameObject _pressTarget;
        internal static State current = new State();
        internal static State previous = new State();

        public static void Enqueue(State state)
        {
            _queue.Enqueue(state);
        }

        internal static void Reset()
        {
            _queue.Clear();
            current = new State();
            previous = new State();
            _pressTarget = null;
        }

        internal static void BeginFrame()
        {
            previous = current;
            current = _queue.Count > 0 ? _queue.Dequeue() : current.Next();
            GameObject over = current.overUI ? current.overUI : null;
            GameObject was = previous.overUI ? previous.overUI : null;
            var data = new PointerEventData(EventSystem.current) { position = current.position };
            if (over != was)
            {
                ExecuteEvents.Execute<IPointerExitHandler>(was, h => h.OnPointerExit(data));
                ExecuteEvents.Execute<IPointerEnterHandler>(over, h => h.OnPointerEnter(data));
            }
            if (current.pressed && !previous.pressed)
            {
                _pressTarget = over;
                ExecuteEvents.Execute<IPointerDownHandler>(over, h => h.OnPointerDown(data));
            }
            else if (!current.pressed && previous.pressed && _pressTarget)
            {
                GameObject target = _pressTarget;
                _pressTarget = null;
                ExecuteEvents.Execute<IPointerUpHandler>(target, h => h.OnPointerUp(data));
                if (over == target)
                    ExecuteEvents.Execute<IPointerClickHandler>(target, h => h.OnPointerClick(data));
            }
        }
    }

    public static class Input
    {
        public static Vector3 mousePosition => InputDevice.current.position;
        public static Touch[] touches => new Touch[0];

        public static bool GetMouseButton(int button) => button == 0 && InputDevice.current.pressed;
        public static bool GetMouseButtonDown(int button) => button == 0 && InputDevice.current.pressed && !InputDevice.previous.pressed;
        public static bool GetMouseButtonUp(int button) => button == 0 && !InputDevice.current.pressed && InputDevice.previous.pressed;
        public static bool GetKey(KeyCode key) => key != KeyCode.None && InputDevice.current.key == key;
        public static bool GetKeyDown(KeyCode key) => GetKey(key) && InputDevice.previous.key != key;
        public static bool GetKeyUp(KeyCode key) => key != KeyCode.None && InputDevice.previous.key == key && InputDevice.current.key != key;

        public static float GetAxis(string axisName)
        {
            return axisName == "Mouse ScrollWheel" ? InputDevice.current.scroll : 0f;
        }
    }

    public static class Physics
    {
        /// <summary>Hits what the input device says lies under the pointer.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            Transform hit = InputDevice.current.hit;
            hitInfo = hit ? new RaycastHit { transform = hit, point = InputDevice.current.hitPoint } : default;
            return hit;
        }
    }
}
