using System;
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// Reads a settings class from its XML file in a given settings folder, without touching the
/// process-wide default folder. The file is named after the class (EngineSettings →
/// enginesettings.xml, the name EngineSettings.FileName gives). A missing file gives defaults.
/// </summary>
internal static class XmlSettings<T> where T : class, new()
{
    public static T ReadSettings(string settingsFolder, Type[] extraTypes)
    {
        string fileName = Path.Combine(settingsFolder, typeof(T).Name.ToLowerInvariant() + ".xml");
        if (!File.Exists(fileName))
            return new T();

        var serializer = new XmlSerializer(typeof(T), extraTypes);
        using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        {
            return (T)serializer.Deserialize(stream);
        }
    }
}
