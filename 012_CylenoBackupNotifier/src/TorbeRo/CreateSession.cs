/*
 * Records a session described by a command element in the database through CDBManager: Load parses
 * the element into a CreateSessionInfo, and Execute first runs the prerequisites check, then
 * creates a base session under a new id, adds each log record to it in loaded order and returns
 * the new id as XML. Execute depends on Load having run, since it reads _info.
 */
using System;
using System.Xml.Linq;
using Cyleno.Backup.Common;
using Cyleno.Backup.DBManager;
using Cyleno.Backup.Interaction.Management;
using Cyleno.Backup.Model;

namespace Cyleno.Backup.Notifier.TorbeRo
{
    [Command(@"TorbeRo", @"CreateSession")]
    internal class CreateSession : Command, ICommand
    {
        private CreateSessionInfo _info;

        public CreateSession()
        {
            Log.Message("[NOTIFIER] Creating command (TypeName='{0}')", GetType().FullName);
        }

        /// <summary>
        /// Writes a record in two steps: AddLog stores it with its start time and returns its
        /// index, then UpdateLog uses that index to set the update time. Status is stored as the
        /// enum member name, e.g. ESucceeded.
        /// </summary>
        private static void AddLog(Guid sessionId, LogRecord logRecord)
        {
            IXmlLogFormater logFormater = XmlLogFormaterFactory.BaseSession;

            ulong logIndex = CDBManager.Instance.XmlLogger.AddLog(logFormater,
                                                                  string.Empty,
                                                                  sessionId,
                                                                  logRecord.StartTime,
                                                                  logRecord.Status.ToString(),
                                                                  ETaskLogStyle.ENone.ToString(),
                                                                  logRecord.Message,
                                                                  string.Empty);

            CDBManager.Instance.XmlLogger.UpdateLog(logFormater,
                                                    sessionId,
                                                    logIndex,
                                                    logRecord.UpdateTime,
                                                    logRecord.Status.ToString(),
                                                    logRecord.Message,
                                                    string.Empty);
        }

        public string Execute()
        {
            Log.Message("[NOTIFIER] Executing command (TypeName='{0}')", GetType().FullName);

            // Only the exceptions of the check matter here; its result string is discarded, and a
            // failure stops the command before anything is written to the database.
            new Standard.PrerequisitesCheck().Execute();

            CommandAttribute attribute = CommandAttribute.Extract(GetType());

            Guid sessionId = Guid.NewGuid();

            // This element, serialized on one line, is stored with the session and holds only this
            // command's group and name.
            XElement command = new XElement(@"command",
                                            new XAttribute(@"group", attribute.Group),
                                            new XAttribute(@"name", attribute.Name));

            CBaseSessionInfo sessionInfo = new CBaseSessionInfo(sessionId, Guid.Empty, _info.JobName, _info.Result,
                                                                EDbJobType.TordaFen, string.Empty, string.Empty, CBaseSessionInfo.EState.None,
                                                                _info.StartTime, _info.EndTime, 100, sessionId, Guid.Empty, true,
                                                                command.ToString(SaveOptions.DisableFormatting), string.Empty);

            CDBManager.Instance.JobsSessions.CreateBaseSession(sessionInfo);

            foreach (LogRecord record in _info.Records)
            {
                AddLog(sessionId, record);
            }

            // The session id is written in uppercase braced GUID form.
            XElement result = new XElement(@"result",
                                           new XAttribute(@"group", attribute.Group),
                                           new XAttribute(@"name", attribute.Name),
                                           new XElement(@"sessionid", sessionInfo.Id.ToString(@"B").ToUpper()));

            return result.ToString(SaveOptions.DisableFormatting);
        }

        public void Load(XElement element)
        {
            Log.Message("[NOTIFIER] Loading command (TypeName='{0}')", GetType().FullName);

            // Parsing errors propagate through CommandExecutor to JobExecutor, which reports them
            // and prints "(error)".
            _info = CreateSessionInfoLoader.Load(element);
        }
    }
}
