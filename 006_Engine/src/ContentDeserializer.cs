using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// XML persistence of settings objects (plans, settings, flags, reports).
/// </summary>
public static class ContentDeserializer<T>
{
    private static XmlSerializer CreateSerializer(Type[] extraTypes)
    {
        return extraTypes == null ? new XmlSerializer(typeof(T)) : new XmlSerializer(typeof(T), extraTypes);
    }

    public static T Load(string path, Type[] extraTypes)
    {
        using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        {
            return (T)CreateSerializer(extraTypes).Deserialize(stream);
        }
    }

    public static T Get(string path)
    {
        return Load(path, null);
    }

    public static T DeserializeFromXml(string path)
    {
        return Load(path, null);
    }

    /// <summary>
    /// Writes the value to the file (replacing it). The last argument is passed by callers of both
    /// kinds (true for flags, false for settings); the file is written the same way either way.
    /// </summary>
    public static void Save(string path, T value, Type[] extraTypes, bool flag)
    {
        XmlWriterSettings settings = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) };
        using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
        using (XmlWriter writer = XmlWriter.Create(stream, settings))
        {
            CreateSerializer(extraTypes).Serialize(writer, value);
        }
    }

    public static string Serialize(T value)
    {
        using (StringWriter writer = new StringWriter())
        {
            CreateSerializer(null).Serialize(writer, value);
            return writer.ToString();
        }
    }

    public static T Deserialize(string xml)
    {
        using (StringReader reader = new StringReader(xml))
        {
            return (T)CreateSerializer(null).Deserialize(reader);
        }
    }

    public static T Deserialize(Stream stream)
    {
        return (T)CreateSerializer(null).Deserialize(stream);
    }
}
