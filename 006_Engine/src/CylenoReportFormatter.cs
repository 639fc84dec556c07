/*
 * Turns a CylenoJob report tree into an XML string and maps ShareAccess values to the status text
 * that the report classes store in their status and result fields. The XML is a bare fragment with
 * no declaration and a custom namespace set.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using TorbeRo.Backup.Engine.Cyleno.CylenoReport;
using Obfuscated.Strings;

public static class CylenoReportFormatter
{
    public const string NotifierExecutableName = "Cyleno.Backup.Notifier.exe";

    public static string SerializeJob(CylenoJob job)
    {
        XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
        // Registers one prefix and namespace pair from the string table in place of the
        // serializer's default namespace declarations.
        ns.Add(StringTable.Cr(), StringTable.Cr());

        XmlSerializer ser = new XmlSerializer(typeof(CylenoJob));

        StringBuilder strProps = new StringBuilder();
        // Disposing the writer at the end of the using block flushes it into the StringBuilder
        // before the text is read.
        using (XmlWriter strWriter = XmlWriter.Create(strProps, new XmlWriterSettings { OmitXmlDeclaration = true }))
        {
            ser.Serialize(strWriter, job, ns);
        }

        return strProps.ToString();
    }

    public static string GetStatusText(ShareAccess result)
    {
        switch (result)
        {
            case ShareAccess.None:
                return StringTable.kZ();
            case ShareAccess.Read:
                return StringTable.kz();
            case ShareAccess.Write:
                return StringTable.LA();
            case ShareAccess.ReadWrite:
                return StringTable.La();
            default:
                // Only the four named members have a text, so any other value, such as a cast
                // integer, throws here.
                throw new ArgumentOutOfRangeException(StringTable.LB());
        }
    }

    public static string Serialize(CylenoJob job) { return SerializeJob(job); }
}
