/*
 * Plan for a system image backup that holds its subject list, target, target path and removal
 * flag. The subject list is kept out of XML. SystemImageBackupKind is its serialized form: the
 * getter reads it from the first subject, and the setter replaces the list with one new
 * communication subject of that kind. CopyTo and CreatePlanCopy pass the subject to another plan
 * through that same property. A history path belongs to the plan when it starts with the system
 * image folder path.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;

using TorbeRo.Backup.Engine.WindowsServer;
using TorbeRo.Backup.Engine.WindowsServer.BackupSubjects;

using System.Reflection;
using TorbeRo.Base;
using System.Xml.Serialization;


namespace TorbeRo.Backup.Engine.Plan
{
    [Serializable]
    [Obfuscation]
    public class BackupSystemImagePlan : BaseBackupPlan, IPlanPathSettings
    {
        public BackupSystemImagePlan()
        {
            // XML deserialization runs this constructor, so a plan saved without the flag loads
            // with removal enabled.
            RemoveFilesFromTarget = true;
        }

        [XmlIgnore]
        public List<BackupSubjectBase> BackupSubjects { get; set; }

        public SystemImageBackupKinds SystemImageBackupKind
        {
            get
            {
                // Throws if BackupSubjects is null or empty, as it is before the kind is set. A
                // first subject that is not a BackupSubjectSystemState reads as BareMetal.
                if (BackupSubjects[0] is BackupSubjectSystemState)
                {
                    return SystemImageBackupKinds.SystemState;
                }
                return SystemImageBackupKinds.BareMetal;
            }
            set
            {
                BackupSubjectBase backupSub;

                // Any value other than SystemState, not just BareMetal, yields a bare-metal
                // subject.
                if (value == SystemImageBackupKinds.SystemState)
                {
                    backupSub = new BackupSubjectSystemStateCommunication();
                }
                else
                {
                    backupSub = new BackupSubjectBareMetalCommunication();
                }

                // Replaces the whole list, so any earlier subjects are dropped.
                BackupSubjects = new List<BackupSubjectBase>(1);
                BackupSubjects.Add(backupSub);
            }
        }

        public WindowsBackupTargets BackupTarget { get; set; }

        public string TargetPath { get; set; }

        public bool RemoveFilesFromTarget { get; set; }

        /// <summary>The plan's files in history are those under the system image folder.</summary>
        public bool IsPathBelongsToPlan(string historyPath, bool skipHiddenCheck = true)
        {
            // Case-insensitive prefix match against SystemImagePaths.BuildPath(true); a null
            // historyPath throws.
            return historyPath.StartsWith(SystemImagePaths.BuildPath(true), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The image's files are not scanned where they lie, so none counts as deleted there.</summary>
        [XmlIgnore]
        public bool DeleteCloudVersionIfDeletedLocally { get; set; }

        [XmlIgnore]
        public int DeleteIfDeletedLocallyAfter { get; set; }

        #region Overrides

        public override void CopyTo(BasePlan plan)
        {
            // The base settings are copied first, then the settings of this type.
            base.CopyTo(plan);

            // Throws InvalidCastException if the target plan is not a BackupSystemImagePlan.
            var pathPlan = (BackupSystemImagePlan)plan;

            pathPlan.BackupTarget = BackupTarget;
            // Goes through the kind property, so the target gets one fresh subject of the same
            // kind rather than this plan's list; throws if this plan has no subjects.
            pathPlan.SystemImageBackupKind = SystemImageBackupKind;
            pathPlan.TargetPath = TargetPath;
            pathPlan.RemoveFilesFromTarget = RemoveFilesFromTarget;
        }

        public override BasePlan CreatePlanCopy()
        {
            var imagePlan = new BackupSystemImagePlan();
            CopyTo(imagePlan);
            // The copy takes a new name from PlanRepository instead of this plan's name.
            imagePlan.Name = PlanRepository.CreateCopyName(this);
            return imagePlan;
        }

        [XmlIgnore]
        public string InstanceName
        {
            get
            {
                string domain = IPGlobalProperties.GetIPGlobalProperties().DomainName;
                string hostName = Dns.GetHostName();

                string instanceName;

                // If the host name does not contain the domain, the result is host.domain: host
                // srv01 with domain corp.local gives srv01.corp.local. A host name that already
                // contains the domain is returned unchanged. An empty domain is contained in every
                // string, so the bare host name is returned.
                if (!hostName.Contains(domain))
                {
                    instanceName = hostName + "." + domain;
                }
                else
                {
                    instanceName = hostName;
                }

                return instanceName;
            }
        }

        #endregion
    }
}
