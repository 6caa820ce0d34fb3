// Stand-in for the Unity engine: prefabs. A prefab is one line of Resources/Prefabs/prefabs.txt:
//   <path under Prefabs/> <ComponentType> ... [<ComponentType>.<member>=<value> ...]
// where a value is a number, a word, true/false, an enum name, or @<path> for another prefab.
// A serialized reference (public or [SerializeField], of a GameObject or component type) that the
// line leaves empty gets a blank child object carrying that component, as the prefab would have held.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Prefabs
    {
        private const int fillDepth = 4;
        private static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

        public static GameObject Load(string path)
        {
            string file = Path.Combine(Resources.root, "Prefabs", "prefabs.txt");
            if (!path.StartsWith("Prefabs/") || !File.Exists(file))
                return null;
            string key = path.Substring("Prefabs/".Length);
            string line = File.ReadLines(file).FirstOrDefault(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries).FirstOrDefault() == key);
            if (line == null)
                return null;

            var prefab = new GameObject(Path.GetFileName(key), false);
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Skip(1).ToArray();
            foreach (string word in words.Where(w => !w.Contains('=')))
                Add(prefab, FindType(word));
            foreach (string word in words.Where(w => w.Contains('=')))
                SetValue(prefab, word);
            foreach (Component c in prefab.components.ToArray())
                Fill(c, 0);
            return prefab;
        }

        /// <summary>The component of this type, added with what it requires unless the object has one.</summary>
        private static Component Add(GameObject go, Type type)
        {
            return go.GetComponent(type) ?? go.AddComponent(type);
        }

        private static Type FindType(string name)
        {
            if (!_types.TryGetValue(name, out Type type))
            {
                type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                    .FirstOrDefault(t => (t.FullName == name || t.Name == name) && typeof(Component).IsAssignableFrom(t));
                _types[name] = type ?? throw new ArgumentException("prefabs.txt: no component type " + name);
            }
            return type;
        }

        private static void SetValue(GameObject prefab, string word)
        {
            string target = word.Substring(0, word.IndexOf('='));
            string text = word.Substring(word.IndexOf('=') + 1);
            int dot = target.LastIndexOf('.');
            Component component = prefab.GetComponent(FindType(target.Substring(0, dot)));
            string memberName = target.Substring(dot + 1);
            for (Type t = component.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                FieldInfo field = t.GetField(memberName, flags);
                PropertyInfo property = field == null ? t.GetProperty(memberName, flags) : null;
                if (field == null && property == null)
                    continue;
                Type type = field?.FieldType ?? property.PropertyType;
                object value = Parse(text, type);
                if (field != null)
                    field.SetValue(component, value);
                else
                    property.SetValue(component, value);
                return;
            }
            throw new ArgumentException("prefabs.txt: no member " + target);
        }

        private static object Parse(string text, Type type)
        {
            if (text.StartsWith("@"))
            {
                GameObject other = Resources.Load<GameObject>("Prefabs/" + text.Substring(1));
                return type == typeof(GameObject) ? other : (object)other.GetComponent(type);
            }
            if (type.IsEnum)
                return Enum.Parse(type, text);
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        /// <summary>Gives each empty serialized reference a blank child carrying the component.</summary>
        private static void Fill(Component component, int depth)
        {
            if (depth >= fillDepth)
                return;
            for (Type t = component.GetType(); t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Cloner.Serialized(f) || f.GetValue(component) != null)
                        continue;
                    Type type = f.FieldType;
                    if (type.IsArray && typeof(Object).IsAssignableFrom(type.GetElementType()))
                        f.SetValue(component, Array.CreateInstance(type.GetElementType(), 0));
                    else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                        f.SetValue(component, Activator.CreateInstance(type));
                    else if (type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract
                        && type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour)))
                    {
                        var child = new GameObject(f.Name, false);
                        child.transform.SetParent(component.transform, false);
                        if (type == typeof(GameObject))
                        {
                            f.SetValue(component, child);
                            continue;
                        }
                        Component added = typeof(Transform).IsAssignableFrom(type) ? child.transform : Add(child, type);
                        f.SetValue(component, added);
                        foreach (Component c in child.components.ToArray())
                            Fill(c, depth + 1);
                    }
                }
            }
        }
    }
}
