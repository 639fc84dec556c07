using System.Reflection;
using System.Runtime.Serialization;

namespace TorbeRo.Backup.Engine.WindowsServer.BackupSubjects
{
    /// <summary>A volume subject as it travels to the scheduler service.</summary>
    [Obfuscation]
    [DataContract]
    public class BackupSubjectVolumeCommunication : BackupSubjectVolume
    {
        [DataMember]
        public string MountPathValue
        {
            get { return MountPath; }
            set { MountPath = value; }
        }
    }

    /// <summary>The system state subject as it travels to the scheduler service.</summary>
    [Obfuscation]
    [DataContract]
    public class BackupSubjectSystemStateCommunication : BackupSubjectSystemState
    {
    }

    /// <summary>The bare-metal subject as it travels to the scheduler service.</summary>
    [Obfuscation]
    [DataContract]
    public class BackupSubjectBareMetalCommunication : BackupSubjectBareMetal
    {
    }
}
