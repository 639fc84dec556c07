using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

/// <summary>
/// Writes a backup description (a VMware machine's configuration, the record of a VMware, Exchange
/// or system image backup) as a JSON file that is uploaded beside the backup.
/// </summary>
public static class JsonSerializer<T>
{
    /// <summary>
    /// Writes value to the file at path (created or overwritten), with knownTypes as the types
    /// that may stand in for declared ones, indented when indent is set.
    /// </summary>
    public static void Serialize(string path, T value, Type[] knownTypes, bool indent)
    {
        var serializer = new DataContractJsonSerializer(typeof(T), knownTypes);
        using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write))
        using (var writer = JsonReaderWriterFactory.CreateJsonWriter(stream, Encoding.UTF8, false, indent))
        {
            serializer.WriteObject(writer, value);
            writer.Flush();
        }
    }
}
