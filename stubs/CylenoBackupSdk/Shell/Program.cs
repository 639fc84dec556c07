// Stand-in for the host product's shell, Cyleno.Backup.Shell.exe (not the real shell): it prints the
// sessions and log records kept in the SDK stand-in's store, so a person can see what the notifier wrote.
using System;
using System.Xml.Linq;
using Cyleno.Backup.Common;
using Cyleno.Backup.DBManager;

namespace Cyleno.Backup.Shell
{
    internal static class Program
    {
        private static int Main()
        {
            Console.WriteLine("Store: {0}", StandInSettings.StorePath);

            foreach (XElement session in SessionStore.Load().Root.Elements("session"))
            {
                Console.WriteLine("{0} {1} {2} {3} .. {4} ({5})", session.Attribute("id").Value, session.Attribute("jobType").Value,
                                  session.Attribute("jobName").Value, session.Attribute("creationTime").Value,
                                  session.Attribute("endTime").Value, session.Attribute("result").Value);

                foreach (XElement record in session.Element("log").Elements("record"))
                {
                    Console.WriteLine("  #{0} {1} {2}: {3}", record.Attribute("index").Value, record.Attribute("updateTime").Value,
                                      record.Attribute("status").Value, record.Value);
                }
            }

            return 0;
        }
    }
}
