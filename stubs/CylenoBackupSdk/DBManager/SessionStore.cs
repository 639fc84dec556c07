// Stand-in for the host product's SDK: the host's session database, here one XML file a person can read
// (StandInSettings.StorePath: <CylenoBackupDb><session …><description/><log><record …>text</record></log></session>).
// Each change loads the file, applies the change and writes it back through a temporary file.
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Cyleno.Backup.Common;

namespace Cyleno.Backup.DBManager
{
    public static class SessionStore
    {
        private static readonly object Sync = new object();

        public static XDocument Load()
        {
            string path = StandInSettings.StorePath;

            return File.Exists(path) ? XDocument.Load(path) : new XDocument(new XElement("CylenoBackupDb"));
        }

        internal static T Change<T>(Func<XElement, T> change)
        {
            lock (Sync)
            {
                string path = StandInSettings.StorePath;
                XDocument document = Load();

                T result = change(document.Root);

                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                string temporary = path + ".tmp";
                document.Save(temporary);

                if (File.Exists(path))
                {
                    File.Delete(path);
                }

                File.Move(temporary, path);

                return result;
            }
        }

        internal static XElement FindSession(XElement root, Guid sessionId)
        {
            XElement session = root.Elements("session").FirstOrDefault(e => (Guid) e.Attribute("id") == sessionId);

            if (session == null)
            {
                throw new InvalidOperationException(string.Format("Session {0} does not exist", sessionId.ToString("B").ToUpper()));
            }

            return session;
        }

        internal static string Time(DateTime time)
        {
            return XmlConvert.ToString(time, XmlDateTimeSerializationMode.RoundtripKind);
        }
    }
}
