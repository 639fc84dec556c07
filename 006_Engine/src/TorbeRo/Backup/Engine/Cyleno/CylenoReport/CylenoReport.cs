/*
 * Defines the XML shape of a job report: a job element holding one command. The command's
 * attributes name its group and action, and its children are log records, a result, job and
 * initiator names, and start and end times. The constructors fill in defaults, so a new job
 * serializes with one command and no records. Status texts come from
 * CylenoReportFormatter.GetStatusText.
 */
namespace TorbeRo.Backup.Engine.Cyleno.CylenoReport
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using System.Reflection;

    [Serializable]
    [XmlRoot("job")]
    [Obfuscation(Feature = "renaming", Exclude = false, ApplyToMembers = true, StripAfterObfuscation = true)]
    public class CylenoJob
    {
        public CylenoJob()
        {
            Command = new CylenoCommand();
        }

        [XmlElement("command")]
        public CylenoCommand Command { get; set; }
    }

    [Serializable]
    [XmlRoot("command")]
    [Obfuscation(Feature = "renaming", Exclude = false, ApplyToMembers = true, StripAfterObfuscation = true)]
    public class CylenoCommand
    {
        public CylenoCommand()
        {
            Group = "torbero";
            Name = "createsession";
            Jobname = "Cloud Backup";
            InitiatorName = "CloudBackup";
            Records = new List<CylenoLogRecord>();
        }

        [XmlAttribute(AttributeName = "group")]
        public string Group { get; set; }

        [XmlAttribute(AttributeName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// XmlElement on a list writes each record as a repeated logrecord child with no wrapping
        /// element.
        /// </summary>
        [XmlElement("logrecord")]
        public List<CylenoLogRecord> Records { get; set; }

        [XmlElement("result")]
        public string Result { get; set; }


        public void SetResult(ShareAccess result)
        {
            // Read is written as the literal success text. Other values use the formatter's text,
            // so values without a name there throw ArgumentOutOfRangeException.
            if (result == ShareAccess.Read)
            {
                Result = "success";
            }
            else
            {
                Result = CylenoReportFormatter.GetStatusText(result);
            }
        }

        [XmlElement("jobname")]
        public string Jobname { get; set; }

        [XmlElement("initiatorname")]
        public string InitiatorName { get; set; }

        [XmlElement("starttime")]
        public DateTime StartTime { get; set; }

        [XmlElement("endtime")]
        public DateTime EndTime { get; set; }
    }

    [Serializable]
    [XmlRoot("logrecord")]
    [Obfuscation(Feature = "renaming", Exclude = false, ApplyToMembers = true, StripAfterObfuscation = true)]
    public class CylenoLogRecord
    {
        public CylenoLogRecord()
        {
            // New records start with the Read status and its matching text.
            SetStatus(ShareAccess.Read);
        }

        [XmlAttribute(AttributeName = "status")]
        public string Status { get; set; }

        /// <summary>
        /// Left out of the XML. SetStatus keeps this and Status in step, but setting either
        /// property directly does not update the other.
        /// </summary>
        [XmlIgnore]
        public ShareAccess StatusEnum { get; set; }

        public void SetStatus(ShareAccess status)
        {
            StatusEnum = status;
            Status = CylenoReportFormatter.GetStatusText(status);
        }

        /// <summary>
        /// Message becomes the text content of the logrecord element, next to its status attribute.
        /// </summary>
        [XmlText]
        public string Message { get; set; }
    }
}
