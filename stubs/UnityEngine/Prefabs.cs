// Stand-in for the Unity engine: prefabs. A prefab is one line of Resources/Prefabs/prefabs.txt:
//   <path under Prefabs/> <ComponentType> ... [<ComponentType>.<member>[.<member>...]=<value> ...]
// The component types are those of the root object; <child>/<ComponentType> puts one on a child of
// that name, and <child>/<ComponentType>.<member>=<value> sets a member of it. A member path walks
// serialized fields into the children they reference (a field the line leaves empty gets its blank
// child first) and sets the last member (a GameObject's activeSelf=false holds it inactive). A value is
//   a number, a word, true/false or an enum name; x;y;... for a Vector2/3 or Color (its fields in order);
//   @<path>  another prefab itself, as a field holding a prefab that the code instantiates (a template);
//   .        the root object of this prefab, or its component of the member's type;
//   nothing  (<member>=) a reference left empty on purpose, or an empty array;
//   <ComponentType>.<method>[(<argument>)]  for a UnityEvent (e.g. onClick): a persistent listener, that
//            public method of the component on the object the word names (the root or <child>) or the
//            nearest above it, called with the argument or its parameters' defaults;
//   a,b,...  for an array or List: its elements, where each @<path> is a child made from that prefab
//            (a part of the view) and . is the root.
// A serialized reference (public or [SerializeField], of a GameObject or component type) that the
// line leaves empty gets a blank child object carrying that component, as the prefab would have held
// (the child of the field's name when the line made one: <field>/<ComponentType> gives it components);
// a [HideInInspector] one, which no prefab sets, stays empty; an empty array or List field gets an
// empty one. Lines starting with # are comments.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Prefabs
    {
        private const int fillDepth = 4;
        private const BindingFlags members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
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
            {
                string[] names = word.Split('/');
                Add(Child(prefab, names.Take(names.Length - 1)), FindType(names.Last()) ?? throw new ArgumentException("prefabs.txt: no component type " + names.Last()));
            }
            var leftEmpty = new HashSet<(Component, string)>();
            foreach (string word in words.Where(w => w.Contains('=')))
                SetValue(prefab, word, leftEmpty);
            var filled = new HashSet<Component>();
            foreach (Component c in Parts(prefab).ToArray())
                Fill(c, 0, filled, leftEmpty);
            return prefab;
        }

        /// <summary>The child at that path of names, made where the line names it first.</summary>
        private static GameObject Child(GameObject holder, IEnumerable<string> names)
        {
            foreach (string name in names)
            {
                Transform child = holder.transform.Children().FirstOrDefault(c => c.name == name);
                if (child == null)
                    (child = new GameObject(name, false).transform).SetParent(holder.transform, false);
                holder = child.gameObject;
            }
            return holder;
        }

        /// <summary>The components of the object and of the children the line named.</summary>
        private static IEnumerable<Component> Parts(GameObject go)
        {
            return go.components.Concat(go.transform.Children().SelectMany(c => Parts(c.gameObject)));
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
                if (type != null)
                    _types[name] = type;
            }
            return type;
        }

        /// <summary>Sets <c>[child/]Type.member[.member...]=value</c>; the type is the shortest leading part that names a component type.</summary>
        private static void SetValue(GameObject prefab, string word, HashSet<(Component, string)> leftEmpty)
        {
            string target = word.Substring(0, word.IndexOf('='));
            string text = word.Substring(word.IndexOf('=') + 1);
            GameObject child = Child(prefab, target.Split('/').SkipLast(1));
            string[] parts = target.Split('/').Last().Split('.');
            int typeParts = 1;
            while (typeParts < parts.Length && FindType(string.Join(".", parts.Take(typeParts))) == null)
                typeParts++;
            Type rootType = FindType(string.Join(".", parts.Take(typeParts)));
            object holder = rootType == null ? null : child.GetComponent(rootType);
            if (holder == null || typeParts == parts.Length)
                throw new ArgumentException("prefabs.txt: no component for " + target);

            for (int i = typeParts; ; i++)
            {
                MemberInfo member = FindMember(holder.GetType(), parts[i]) ?? throw new ArgumentException("prefabs.txt: no member " + target);
                Type type = member is FieldInfo f ? f.FieldType : ((PropertyInfo)member).PropertyType;
                if (i == parts.Length - 1 && typeof(UnityEventBase).IsAssignableFrom(type))
                {
                    Listen((UnityEventBase)GetMember(holder, member), text, child);
                    return;
                }
                if (i == parts.Length - 1)
                {
                    SetMember(holder, member, Parse(text, type, prefab, holder as Component));
                    if (text.Length == 0 && holder is Component component)
                        leftEmpty.Add((component, member.Name));
                    return;
                }
                object next = GetMember(holder, member);
                if (next == null && member is FieldInfo field && holder is Component owner)
                    next = BlankChild(owner, field);
                holder = next ?? throw new ArgumentException("prefabs.txt: nothing at " + target);
            }
        }

        /// <summary>Adds <c>Type.method[(argument)]</c>, that public method of the component on the named object or the nearest above it, to the event's persistent listeners.</summary>
        private static void Listen(UnityEventBase e, string text, GameObject holder)
        {
            string call = text.Contains('(') ? text.Substring(0, text.IndexOf('(')) : text;
            string argument = text.Contains('(') ? text.Substring(call.Length + 1, text.Length - call.Length - 2) : null;
            Type type = FindType(call.Substring(0, Math.Max(0, call.LastIndexOf('.'))));
            Component target = null;
            for (Transform t = holder.transform; type != null && target == null && t != null; t = t.parent)
                target = t.gameObject.GetComponent(type);
            if (target == null)
                throw new ArgumentException("prefabs.txt: no component for " + text);
            MethodInfo method = type.GetMethod(call.Substring(call.LastIndexOf('.') + 1), BindingFlags.Instance | BindingFlags.Public)
                ?? throw new ArgumentException("prefabs.txt: no method " + text);
            e.persistent.Add((target, method, method.GetParameters()
                .Select(p => argument == null ? p.DefaultValue : Convert.ChangeType(argument, p.ParameterType, CultureInfo.InvariantCulture)).ToArray()));
        }

        private static MemberInfo FindMember(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                MemberInfo member = (MemberInfo)t.GetField(name, members) ?? t.GetProperty(name, members);
                if (member != null)
                    return member;
            }
            return null;
        }

        private static object GetMember(object holder, MemberInfo member)
        {
            return member is FieldInfo f ? f.GetValue(holder) : ((PropertyInfo)member).GetValue(holder);
        }

        private static void SetMember(object holder, MemberInfo member, object value)
        {
            if (member is FieldInfo f)
                f.SetValue(holder, value);
            else
                ((PropertyInfo)member).SetValue(holder, value);
        }

        private static object Parse(string text, Type type, GameObject prefab, Component holder)
        {
            Type element = type.IsArray ? type.GetElementType()
                : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            if (element == null)
                return ParseOne(text, type, prefab);
            object[] values = text.Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Select(item => item.StartsWith("@") ? Part(item.Substring(1), element, holder) : ParseOne(item, element, prefab)).ToArray();
            IList list = type.IsArray ? Array.CreateInstance(element, values.Length) : (IList)Activator.CreateInstance(type);
            for (int i = 0; i < values.Length; i++)
            {
                if (type.IsArray)
                    list[i] = values[i];
                else
                    list.Add(values[i]);
            }
            return list;
        }

        private static object ParseOne(string text, Type type, GameObject prefab)
        {
            if (text.Length == 0)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (text == ".")
                return type == typeof(GameObject) ? prefab : (object)prefab.GetComponent(type);
            if (text.StartsWith("@"))
            {
                GameObject other = Resources.Load<GameObject>("Prefabs/" + text.Substring(1))
                    ?? throw new ArgumentException("prefabs.txt: no prefab " + text);
                return type == typeof(GameObject) ? other : (object)other.GetComponent(type);
            }
            if (type.IsEnum)
                return Enum.Parse(type, text);
            if (type.IsValueType && !type.IsPrimitive && text.Contains(';'))
            {
                object value = Activator.CreateInstance(type);
                FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
                string[] numbers = text.Split(';');
                for (int i = 0; i < numbers.Length; i++)
                    fields[i].SetValue(value, float.Parse(numbers[i], CultureInfo.InvariantCulture));
                return value;
            }
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        /// <summary>A child of the holder made from the prefab at that path: a part of the view.</summary>
        private static object Part(string path, Type type, Component holder)
        {
            GameObject part = Load("Prefabs/" + path) ?? throw new ArgumentException("prefabs.txt: no prefab @" + path);
            part.transform.SetParent(holder.transform, false);
            return type == typeof(GameObject) ? part : (object)part.GetComponent(type);
        }

        /// <summary>A blank child carrying the field's component (or the child itself for a GameObject field), set in the field; null for a type no child can carry. A child of the field's name that the line made is taken instead.</summary>
        private static object BlankChild(Component owner, FieldInfo f)
        {
            Type type = f.FieldType;
            if (type != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract
                || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour)))
                return null;
            var child = owner.transform.Children().FirstOrDefault(c => c.name == f.Name)?.gameObject ?? new GameObject(f.Name, false);
            child.transform.SetParent(owner.transform, false);
            object value = type == typeof(GameObject) ? child
                : typeof(Transform).IsAssignableFrom(type) ? child.transform : (object)Add(child, type);
            f.SetValue(owner, value);
            return value;
        }

        /// <summary>
        /// Gives each empty serialized reference a blank child carrying the component, and fills the
        /// children that the line's member paths reached in the same way.
        /// </summary>
        private static void Fill(Component component, int depth, HashSet<Component> filled, HashSet<(Component, string)> leftEmpty)
        {
            if (depth >= fillDepth || !filled.Add(component))
                return;
            for (Type t = component.GetType(); t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(members))
                {
                    if (!Cloner.Serialized(f) || leftEmpty.Contains((component, f.Name)))
                        continue;
                    Type type = f.FieldType;
                    object value = f.GetValue(component);
                    if (value == null)
                    {
                        if (type.IsArray)
                            f.SetValue(component, Array.CreateInstance(type.GetElementType(), 0));
                        else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                            f.SetValue(component, Activator.CreateInstance(type));
                        else if (!f.IsDefined(typeof(HideInInspector)))
                            value = BlankChild(component, f);
                    }
                    GameObject child = value as GameObject ?? (value as Component)?.gameObject;
                    if (child != null && child.transform.parent == component.transform)
                        foreach (Component c in child.components.ToArray())
                            Fill(c, depth + 1, filled, leftEmpty);
                }
            }
        }
    }
}
