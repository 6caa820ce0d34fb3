// Stand-in for YAXLib, the XML serializer that loads the game's data assets, written over System.Xml.Linq.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace YAXLib
{
    public enum YAXSerializationFields
    {
        AttributedFieldsOnly,
        PropertiesOnly,
        PublicPropertiesOnly
    }

    public enum YAXCollectionSerializationTypes
    {
        Recursive
    }

    public enum YAXExceptionHandlingPolicies
    {
        DoNotThrow
    }

    /// <summary>Marks a loadable class. FieldsToSerialize is not consulted: attributed members are read.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public class YAXSerializableTypeAttribute : Attribute
    {
        public YAXSerializationFields FieldsToSerialize { get; set; }
    }

    /// <summary>The XML name of a member (attribute or element), or of a class when it is the root.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Field | AttributeTargets.Property)]
    public class YAXSerializeAsAttribute : Attribute
    {
        public YAXSerializeAsAttribute(string serializeAs)
        {
            SerializeAs = serializeAs;
        }

        internal string SerializeAs { get; }
    }

    /// <summary>The member is an XML attribute of its class's element instead of a child element.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class YAXAttributeForClassAttribute : Attribute
    {
    }

    /// <summary>A collection member: a container element holding one EachElementName element per item.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class YAXCollectionAttribute : Attribute
    {
        public YAXCollectionAttribute(YAXCollectionSerializationTypes serializationType)
        {
        }

        public string EachElementName { get; set; }
    }

    /// <summary>The member is neither read nor written.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class YAXDontSerializeAttribute : Attribute
    {
    }

    /// <summary>
    /// Reads and writes objects of one type as XML. Only members (fields or properties, public or not)
    /// that carry a YAX attribute take part; [YAXDontSerialize] and unattributed members are skipped.
    /// Under DoNotThrow a member that fails to read or write is left out and reported with
    /// Debug.LogWarning, and unreadable XML gives null.
    /// </summary>
    public class YAXSerializer
    {
        private readonly Type _type;
        private readonly YAXExceptionHandlingPolicies _policy;

        public YAXSerializer(Type type, YAXExceptionHandlingPolicies exceptionPolicy)
        {
            _type = type;
            _policy = exceptionPolicy;
        }

        public object Deserialize(TextReader textReader)
        {
            try
            {
                // The root's own name is not checked: the reader trusts the type it was given.
                return ReadObject(_type, XDocument.Load(textReader).Root);
            }
            catch (Exception e) when (_policy == YAXExceptionHandlingPolicies.DoNotThrow)
            {
                Warn(_type.Name, e);
                return null;
            }
        }

        public void SerializeToFile(object obj, string fileName)
        {
            // The root is named by the class's YAXSerializeAs, or else by the class name.
            new XDocument(WriteObject(obj, NameOf(obj.GetType()))).Save(fileName);
        }

        private object ReadObject(Type type, XElement element)
        {
            object obj = Activator.CreateInstance(type, true);
            foreach (MemberInfo member in Members(type))
            {
                try
                {
                    if (member.IsDefined(typeof(YAXAttributeForClassAttribute)))
                    {
                        XAttribute attribute = element.Attribute(NameOf(member));
                        if (attribute != null)
                            SetValue(member, obj, ReadText(TypeOf(member), attribute.Value));
                    }
                    else if (element.Element(NameOf(member)) is XElement child)
                        SetValue(member, obj, ReadElement(TypeOf(member), child, member));
                }
                catch (Exception e) when (_policy == YAXExceptionHandlingPolicies.DoNotThrow)
                {
                    Warn(type.Name + "." + member.Name, e);
                }
            }
            return obj;
        }

        private object ReadElement(Type type, XElement element, MemberInfo member)
        {
            Type itemType = ItemType(type);
            if (itemType != null)
            {
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
                foreach (XElement item in element.Elements(EachElementName(member, itemType)))
                    list.Add(ReadElement(itemType, item, null));
                if (!type.IsArray)
                    return list;
                Array array = Array.CreateInstance(itemType, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            return IsSimple(type) ? ReadText(type, element.Value) : ReadObject(type, element);
        }

        private XElement WriteObject(object obj, string name)
        {
            var element = new XElement(name);
            foreach (MemberInfo member in Members(obj.GetType()))
            {
                try
                {
                    object value = GetValue(member, obj);
                    if (value == null)
                        continue;
                    if (member.IsDefined(typeof(YAXAttributeForClassAttribute)))
                        element.SetAttributeValue(NameOf(member), WriteText(value));
                    else
                        element.Add(WriteElement(value, NameOf(member), member));
                }
                catch (Exception e) when (_policy == YAXExceptionHandlingPolicies.DoNotThrow)
                {
                    Warn(obj.GetType().Name + "." + member.Name, e);
                }
            }
            return element;
        }

        private XElement WriteElement(object value, string name, MemberInfo member)
        {
            Type itemType = ItemType(value.GetType());
            if (itemType != null)
            {
                return new XElement(name, ((IEnumerable)value).Cast<object>().Where(item => item != null)
                    .Select(item => WriteElement(item, EachElementName(member, itemType), null)));
            }
            return IsSimple(value.GetType()) ? new XElement(name, WriteText(value)) : WriteObject(value, name);
        }

        /// <summary>Members that carry a YAX attribute and no [YAXDontSerialize], bases first, in declaration order.</summary>
        private static IEnumerable<MemberInfo> Members(Type type)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            IEnumerable<MemberInfo> own = type.GetFields(flags).Cast<MemberInfo>()
                .Concat(type.GetProperties(flags).Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0))
                .Where(m => !m.IsDefined(typeof(YAXDontSerializeAttribute))
                    && m.GetCustomAttributes().Any(a => a.GetType().Namespace == typeof(YAXSerializer).Namespace))
                .OrderBy(m => m.MetadataToken);
            return type.BaseType == null ? own : Members(type.BaseType).Concat(own);
        }

        private static string NameOf(MemberInfo member) =>
            member.GetCustomAttribute<YAXSerializeAsAttribute>()?.SerializeAs ?? member.Name;

        private static Type TypeOf(MemberInfo member) =>
            member is FieldInfo f ? f.FieldType : ((PropertyInfo)member).PropertyType;

        private static object GetValue(MemberInfo member, object obj) =>
            member is FieldInfo f ? f.GetValue(obj) : ((PropertyInfo)member).GetValue(obj);

        private static void SetValue(MemberInfo member, object obj, object value)
        {
            if (member is FieldInfo f)
                f.SetValue(obj, value);
            else
                ((PropertyInfo)member).SetValue(obj, value);
        }

        private static string EachElementName(MemberInfo member, Type itemType) =>
            member?.GetCustomAttribute<YAXCollectionAttribute>()?.EachElementName ?? itemType.Name;

        /// <summary>The item type of an array or a List&lt;T&gt;, or null for anything else.</summary>
        private static Type ItemType(Type type) =>
            type.IsArray ? type.GetElementType()
            : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0]
            : null;

        private static bool IsSimple(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal);
        }

        private static object ReadText(Type type, string text)
        {
            Type underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
                return string.IsNullOrWhiteSpace(text) ? null : ReadText(underlying, text);
            if (type.IsEnum)
                return Enum.Parse(type, text.Trim());
            // Invariant culture, and no thousands separators in floats: "1,5" is an error, not 15.
            if (type == typeof(float))
                return float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        private static string WriteText(object value) =>
            value is bool b ? XmlConvert.ToString(b)
            : value is IFormattable formattable ? formattable.ToString(null, CultureInfo.InvariantCulture)
            : value.ToString();

        private static void Warn(string where, Exception e) =>
            UnityEngine.Debug.LogWarning("YAXSerializer: " + where + ": " + e.Message);
    }
}
