// Stand-in for the Unity engine: the built-in components the scripts use (camera, canvas,
// renderers, colliders, animator, audio, particles) and the Android bridge. They hold the values
// the scripts set; nothing is drawn, played or sent to a device.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// An orthographic camera: screen points map to the plane through its position, across its
    /// right and up axes, orthographicSize world units from the centre to the top edge.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera");

        private float unitsPerPixel => orthographicSize * 2f / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Quaternion r = transform.rotation;
            return transform.position
                + r * Vector3.right * ((position.x - Screen.width / 2f) * unitsPerPixel)
                + r * Vector3.up * ((position.y - Screen.height / 2f) * unitsPerPixel)
                + r * Vector3.forward * position.z;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(local.x / unitsPerPixel + Screen.width / 2f, local.y / unitsPerPixel + Screen.height / 2f, local.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.rotation * Vector3.forward);
        }
    }

    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class CapsuleCollider : Collider
    {
    }

    /// <summary>Holds the parameters the scripts set; no animation runs.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        public void SetFloat(string name, float value)
        {
            _floats[name] = value;
        }
    }

    /// <summary>Plays nothing: it only holds its clip and settings and whether it is playing.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        /// <summary>A clip ends at once, as nothing is heard; a looping one plays until stopped.</summary>
        public void Play()
        {
            isPlaying = loop;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class AudioListener : Behaviour
    {
    }

    public class ParticleSystem : Component
    {
        public float startDelay { get; set; }
        public float startLifetime { get; set; } = 5f;
    }

    public delegate void AndroidJavaRunnable();

    /// <summary>
    /// The Java bridge. There is no Android device here: each call is recorded in calls, an object
    /// asked for is a new bridge object named after the member, and a runnable passed to a call runs
    /// at once, as the device's UI thread would run it.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        public static readonly List<string> calls = new List<string>();
        private readonly string _name;

        public AndroidJavaObject(string name)
        {
            _name = name;
        }

        public void Call(string methodName, params object[] args)
        {
            calls.Add(_name + "." + methodName + "(" + string.Join(", ", args.Where(a => !(a is AndroidJavaRunnable))) + ")");
            foreach (AndroidJavaRunnable runnable in args.OfType<AndroidJavaRunnable>())
                runnable();
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return (T)(object)new AndroidJavaObject(_name + "." + methodName);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Call<T>(methodName, args);
        }

        public T GetStatic<T>(string fieldName)
        {
            return (T)(object)new AndroidJavaObject(_name + "." + fieldName);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
