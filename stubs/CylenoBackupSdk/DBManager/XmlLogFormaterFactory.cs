// Stand-in for the host product's SDK: Cyleno.Backup.DBManager.XmlLogFormaterFactory, the record
// formatters by session kind (only BaseSession, which the notifier uses).
using System;
using System.Xml.Linq;

namespace Cyleno.Backup.DBManager
{
    public static class XmlLogFormaterFactory
    {
        private static readonly IXmlLogFormater _baseSession = new BaseSessionFormater();

        public static IXmlLogFormater BaseSession
        {
            get { return _baseSession; }
        }

        private class BaseSessionFormater : IXmlLogFormater
        {
            public XElement Format(ulong index, string objectName, DateTime time, string status, string style, string message, string details)
            {
                return new XElement("record",
                                    new XAttribute("index", index),
                                    new XAttribute("objectName", objectName ?? string.Empty),
                                    new XAttribute("status", status),
                                    new XAttribute("style", style),
                                    new XAttribute("startTime", SessionStore.Time(time)),
                                    new XAttribute("updateTime", SessionStore.Time(time)),
                                    new XAttribute("details", details ?? string.Empty),
                                    message);
            }

            public void Update(XElement record, DateTime time, string status, string message, string details)
            {
                record.SetAttributeValue("status", status);
                record.SetAttributeValue("updateTime", SessionStore.Time(time));
                record.SetAttributeValue("details", details ?? string.Empty);
                record.Value = message;
            }
        }
    }
}
