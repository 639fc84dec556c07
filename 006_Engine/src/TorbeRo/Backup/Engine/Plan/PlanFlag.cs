using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace TorbeRo.Backup.Engine.Plan
{
    /// <summary>
    /// Flag indicating change in plan configuration
    /// </summary>
    [Serializable]
    [Obfuscation]
    [DataContract]
    public class PlanFlag
    {
        /// <summary>
        /// Parameterless constructor for serializers; it leaves PlanFolder null and PlanID empty.
        /// </summary>
        public PlanFlag() { }

        /// <summary>
        /// Flag for the given plan, stored under the default engine settings folder rather than a
        /// plan-specific one.
        /// </summary>
        public PlanFlag(Guid planID)
        {
            PlanID = planID;
            PlanFolder = EngineSettings.DefaultSettingsFolder;
        }

        /// <summary>
        /// Plan ID
        /// </summary>
        [DataMember]
        public Guid PlanID { get; set; }

        /// <summary>
        /// Plan data folder
        /// </summary>
        [DataMember]
        public string PlanFolder { get; set; }


        /// <summary>
        /// Indicates that plan execution should be stopped
        /// </summary>
        [DataMember]
        public bool Paused { get; set; }

        /// <summary>
        /// Indicates that plan will be interrupted by schedule
        /// </summary>
        [DataMember]
        public bool InterruptBySchedule { get; set; }

        /// <summary>
        /// Indicates whether plan must be executed despite to working hours settings 
        /// </summary>
        [DataMember]
        public bool ForceInterrupt { get; set; }


        /// <summary>
        /// Indicates that plan will not be restarted next time
        /// </summary>
        [DataMember]
        public bool NoRestart { get; set; }


        /// <summary>
        /// Indicates that plan must be started
        /// </summary>
        [DataMember]
        public bool Start { get; set; }

        /// <summary>
        /// Indicates whether full backup must be started instead of uasual
        /// </summary>
        [DataMember]
        public bool ForceFull { get; set; }

        /// <summary>
        /// Indicates whether Restore selected on Restart Failed page
        /// </summary>
        [DataMember]
        public bool RestartFailed { get; set; }

        /// <summary>
        /// Lists the seven control flags only; PlanID and PlanFolder are left out of the text.
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                "Paused={0}, InterruptBySchedule={1}, ForceInterrupt={2}, NoRestart={3}, Start={4}, " +
                "ForceFull={5}, RestartFailed={6}",
                Paused, InterruptBySchedule, ForceInterrupt, NoRestart, Start, ForceFull, RestartFailed);
        }
    }
}
