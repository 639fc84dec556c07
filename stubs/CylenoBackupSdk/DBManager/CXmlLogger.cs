// Stand-in for the host product's SDK: the session log of the host's database (CDBManager.XmlLogger).
// Records are numbered from 0 within their session; a record needs its session to exist.
using System;
using System.Linq;
using System.Xml.Linq;

namespace Cyleno.Backup.DBManager
{
    public class CXmlLogger
    {
        public ulong AddLog(IXmlLogFormater formater, string objectName, Guid sessionId, DateTime time,
                            string status, string style, string message, string details)
        {
            return SessionStore.Change(root =>
            {
                XElement log = SessionStore.FindSession(root, sessionId).Element("log");

                ulong index = (ulong) log.Elements("record").LongCount();

                log.Add(formater.Format(index, objectName, time, status, style, message, details));

                return index;
            });
        }

        public void UpdateLog(IXmlLogFormater formater, Guid sessionId, ulong index, DateTime time,
                              string status, string message, string details)
        {
            SessionStore.Change(root =>
            {
                XElement record = SessionStore.FindSession(root, sessionId).Element("log").Elements("record")
                                              .FirstOrDefault(e => (ulong) e.Attribute("index") == index);

                if (record == null)
                {
                    throw new InvalidOperationException(string.Format("Log record {0} of session {1} does not exist", index, sessionId.ToString("B").ToUpper()));
                }

                formater.Update(record, time, status, message, details);

                return true;
            });
        }
    }
}
