/*
 * A serializable container of three plain string properties, DevicePath, DeviceID and JobID, all
 * null until set.
 */
using System;

namespace TorbeRo.Backup.Engine.Plan
{
    [Serializable]
    public class ImportSettings
    {
        public ImportSettings()
        {
        }

        public string DevicePath { get; set; }
        public string DeviceID { get; set; }
        public string JobID { get; set; }
    }
}
