// Stand-in for the host product's SDK: Cyleno.Backup.DBManager.IXmlLogFormater, which shapes the log
// records of one kind of session as they are stored.
using System;
using System.Xml.Linq;

namespace Cyleno.Backup.DBManager
{
    public interface IXmlLogFormater
    {
        XElement Format(ulong index, string objectName, DateTime time, string status, string style, string message, string details);

        void Update(XElement record, DateTime time, string status, string message, string details);
    }
}
