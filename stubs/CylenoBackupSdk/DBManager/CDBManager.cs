// Stand-in for the host product's SDK: Cyleno.Backup.DBManager.CDBManager, the entry to the host's
// database; here over the XML store of SessionStore.
namespace Cyleno.Backup.DBManager
{
    public class CDBManager
    {
        private static readonly CDBManager _instance = new CDBManager();

        private readonly CJobsSessions _jobsSessions = new CJobsSessions();
        private readonly CXmlLogger _xmlLogger = new CXmlLogger();

        public static CDBManager Instance
        {
            get { return _instance; }
        }

        public CJobsSessions JobsSessions
        {
            get { return _jobsSessions; }
        }

        public CXmlLogger XmlLogger
        {
            get { return _xmlLogger; }
        }
    }
}
