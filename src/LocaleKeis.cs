/*
 * Reads and writes a list of key/value string pairs as XML under a "root" element, storing each
 * pair's key and value as attributes. Load parses a file on disk or a Unity TextAsset's text, and
 * Save writes the whole list, replacing any existing file.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;



[XmlRoot("root")]
public class LocaleKeis : List<Localekey> {

	public LocaleKeis() {
	}
	public static LocaleKeis Load(string path)	{
		var serializer = new XmlSerializer(typeof(LocaleKeis));
		// FileMode.Open throws if no file exists at path.
		using (var stream = new FileStream(path, FileMode.Open)) {
			return serializer.Deserialize(stream) as LocaleKeis;
		}
	}
	public static LocaleKeis Load(TextAsset text)	{
		var serializer = new XmlSerializer(typeof(LocaleKeis));
		using (var reader = new StringReader(text.text)) {
			return serializer.Deserialize(reader) as LocaleKeis;
		}
	}
	public void Save(string path)	{
		var serializer = new XmlSerializer(typeof(LocaleKeis));
		using (var stream = new FileStream(path, FileMode.Create)) {
			serializer.Serialize(stream, this);
		}
	}

}

public class Localekey {

    [XmlAttribute("key")]
    public string key;
    [XmlAttribute("value")]
    public string value;
}
