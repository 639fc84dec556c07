using System.Collections.Generic;
using System.Runtime.Serialization;

namespace TorbeRo.Backup.VM.ESXi.Config
{
    /// <summary>
    /// The configuration of a VMware machine as it stood in a snapshot: its name, guest, memory,
    /// processors and disks. The worker writes it as JSON beside the machine's disk backups, so a
    /// restore can rebuild the machine.
    /// </summary>
    [DataContract]
    public class VMConfigESXi
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public string GuestId { get; set; }
        [DataMember] public int MemoryMB { get; set; }
        [DataMember] public int NumCpu { get; set; }
        [DataMember] public string Datastore { get; set; }
        [DataMember] public List<string> Disks { get; set; }

        public VMConfigESXi()
        {
            Disks = new List<string>();
        }
    }
}
