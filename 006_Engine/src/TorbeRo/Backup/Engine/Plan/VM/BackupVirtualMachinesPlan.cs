using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;
using TorbeRo.Backup.Engine.Utils.Schedule;
using TorbeRo.Client.Options;

namespace TorbeRo.Backup.Engine.Plan.VM
{
    /// <summary>Which virtual machines of the host a plan backs up.</summary>
    public enum VMBackupTypes
    {
        All = 0,
        Selected,
        PoweredOn
    }

    /// <summary>What a restore does with a machine that is running.</summary>
    public enum VMRestoreBehavior
    {
        RestoreAndStopVM = 0,
        RestoreAndSkipVM
    }

    /// <summary>
    /// A plan that backs up virtual machines of a host.
    /// </summary>
    [Serializable]
    [Obfuscation]
    public abstract class BackupVirtualMachinesPlan : BaseBackupPlan, IFullSchedule
    {
        /// <summary>
        /// As for the other plans with a full-backup schedule: monthly on the first Sunday, disabled,
        /// with a 50 percent diff-size threshold that is not applied.
        /// </summary>
        protected BackupVirtualMachinesPlan()
        {
            VirtualMachines = new List<string>();
            VMBackupType = VMBackupTypes.All;
            ForceFullDiffSizeCondition = 50;
            ForceFullApplyDiffSizeCondition = false;

            ForceFullSchedule = new ScheduleSettings();
            ForceFullSchedule.RecurType = RecurType.Monthly;
            ForceFullSchedule.DailyRecurrence = false;
            ForceFullSchedule.WeekDays.Clear();
            ForceFullSchedule.WeekDays.Add(DayOfWeek.Sunday);
            ForceFullSchedule.DayOfWeek = DayOfWeek.Sunday;
            ForceFullSchedule.WeekNumber = WeekNumber.First;
            ForceFullSchedule.Enabled = false;
        }

        /// <summary>Host name, with ":port" when it is not the default.</summary>
        public string Host { get; set; }

        public int Port { get; set; }

        public string Login { get; set; }

        [XmlElement("Password")]
        public string PasswordEncrypted { get; set; }

        [XmlIgnore]
        public string Password
        {
            get { return Settings.Decrypt(PasswordEncrypted); }
            set { PasswordEncrypted = Settings.Encrypt(value); }
        }

        public VMBackupTypes VMBackupType { get; set; }

        /// <summary>Names of the machines of a Selected plan.</summary>
        public List<string> VirtualMachines { get; set; }

        /// <summary>False when there is no actual connection or it lacks advanced differential support.</summary>
        public bool UseFullSchedule
        {
            get
            {
                var conn = this.GetActualConnection();
                return conn != null && conn.IsSupportAdvancedDifferential;
            }
        }

        /// <summary>Force make Full backup on schedule</summary>
        public ScheduleSettings ForceFullSchedule { get; set; }

        /// <summary>Skip Full Backup if diff size less then N%</summary>
        public bool ForceFullApplyDiffSizeCondition { get; set; }

        /// <summary>Skip Full Backup if diff size less then N%</summary>
        public int ForceFullDiffSizeCondition { get; set; }

        /// <summary>The host without its port.</summary>
        [XmlIgnore]
        public string HostNameOnly
        {
            get { return GetHostNameWithoutPort(Host); }
        }

        public static string GetHostNameWithoutPort(string hostNameWithPort)
        {
            if (string.IsNullOrEmpty(hostNameWithPort))
                return hostNameWithPort;
            int colon = hostNameWithPort.LastIndexOf(':');
            return colon > 0 ? hostNameWithPort.Substring(0, colon) : hostNameWithPort;
        }

        public override void CopyTo(BasePlan plan)
        {
            base.CopyTo(plan);
            var p = (BackupVirtualMachinesPlan)plan;
            p.Host = Host;
            p.Port = Port;
            p.Login = Login;
            p.PasswordEncrypted = PasswordEncrypted;
            p.VMBackupType = VMBackupType;
            p.VirtualMachines = new List<string>(VirtualMachines);
            p.ForceFullApplyDiffSizeCondition = ForceFullApplyDiffSizeCondition;
            p.ForceFullDiffSizeCondition = ForceFullDiffSizeCondition;
        }
    }
}
