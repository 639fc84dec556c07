// Stand-in for the host product's SDK: the sessions table of the host's database (CDBManager.JobsSessions).
using System;
using System.Linq;
using System.Xml.Linq;
using Cyleno.Backup.Model;

namespace Cyleno.Backup.DBManager
{
    public class CJobsSessions
    {
        public void CreateBaseSession(CBaseSessionInfo info)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            SessionStore.Change(root =>
            {
                if (root.Elements("session").Any(e => (Guid) e.Attribute("id") == info.Id))
                {
                    throw new InvalidOperationException(string.Format("Session {0} already exists", info.Id.ToString("B").ToUpper()));
                }

                root.Add(new XElement("session",
                                      new XAttribute("id", info.Id.ToString("B").ToUpper()),
                                      new XAttribute("jobId", info.JobId.ToString("B").ToUpper()),
                                      new XAttribute("jobName", info.JobName ?? string.Empty),
                                      new XAttribute("jobType", info.JobType),
                                      new XAttribute("jobTypeName", info.JobTypeName ?? string.Empty),
                                      new XAttribute("operation", info.Operation ?? string.Empty),
                                      new XAttribute("result", info.Result),
                                      new XAttribute("state", info.State),
                                      new XAttribute("creationTime", SessionStore.Time(info.CreationTime)),
                                      new XAttribute("endTime", SessionStore.Time(info.EndTime)),
                                      new XAttribute("progress", info.Progress),
                                      new XAttribute("originalSessionId", info.OriginalSessionId.ToString("B").ToUpper()),
                                      new XAttribute("parentSessionId", info.ParentSessionId.ToString("B").ToUpper()),
                                      new XAttribute("isCompleted", info.IsCompleted),
                                      new XAttribute("logName", info.LogName ?? string.Empty),
                                      new XElement("description", info.Description ?? string.Empty),
                                      new XElement("log")));
                return true;
            });
        }
    }
}
