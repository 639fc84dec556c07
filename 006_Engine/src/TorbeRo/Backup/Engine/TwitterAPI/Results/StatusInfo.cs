/*
 * Models one status update read from a status element: its text, reply links, flags and posting
 * user. Deserialize passes the status tag to the shared ResultInfo loop, which offers each child
 * node to CheckReadElement. Scalar values go through ResultUtils, and a nested user element is
 * parsed by ExtendedUserInfo. BasicUserInfo in turn reads its status child with this class, so the
 * two readers nest. Each stops on its own end tag and leaves the caller's loop to step past it.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;

namespace TorbeRo.Backup.Engine.TwitterAPI.Results
{
    [Serializable]
    [XmlType("status")]
    public class StatusInfo : ResultInfo
    {

        [XmlElement("created_at")]
        public String CreatedAtStr { get; set; }

        [XmlIgnore]
        public DateTime CreatedAt
        {
            // Yields DateTime.MinValue for a null or non-matching CreatedAtStr instead of
            // throwing.
            get
            {
                DateTime result = new DateTime();
                DateTime.TryParseExact(this.CreatedAtStr,
                    "ddd MMM dd HH:mm:ss zzz yyyy",
                    CultureInfo.InvariantCulture, DateTimeStyles.None, out result);
                return result;
            }
            set
            {
                CreatedAtStr = value.ToString("ddd MMM dd HH:mm:ss zzz yyyy", CultureInfo.InvariantCulture);
            }
        }

        [XmlElement("id")]
        public Int64 Id { get; set; }

        [XmlElement("text")]
        public String Text { get; set; }

        [XmlElement("source")]
        public String Source { get; set; }

        [XmlElement("truncated")]
        public bool Truncated { get; set; }

        /// <summary>
        /// Because ReadLong substitutes 0 for empty text, an empty reply id reads the same as an
        /// absent element.
        /// </summary>
        [XmlElement("in_reply_to_status_id")]
        public Int64 InReplyToStatusId { get; set; }

        [XmlElement("in_reply_to_user_id")]
        public Int64 InReplyToUserId { get; set; }

        [XmlElement("in_reply_to_screen_name")]
        public String InReplyToScreenName { get; set; }

        [XmlElement("favorited")]
        public bool Favorited { get; set; }

        [XmlElement("user")]
        public ExtendedUserInfo User { get; set; }

        /// <summary>
        /// Returns null when the next content node is not a status start tag, and the calling
        /// CheckReadElement stores that null unchanged.
        /// </summary>
        public static StatusInfo Deserialize(XmlReader reader)
        {
            return Deserialize<StatusInfo>(reader, "status");
        }

        protected override bool CheckReadElement(XmlReader reader)
        {

            if (reader.NodeType != XmlNodeType.Element)
                return false;

            if (reader.Name == "created_at")
            {
                // The CreatedAt setter formats the parsed value again, so CreatedAtStr keeps that
                // formatted text, not the original.
                this.CreatedAt = ResultUtils.ReadDateTime(reader);
                return true;
            }

            if (reader.Name == "id")
            {
                this.Id = ResultUtils.ReadLong(reader);
                return true;
            }

            if (reader.Name == "text")
            {
                this.Text = ResultUtils.ReadString(reader);
                return true;
            }

            if (reader.Name == "source")
            {
                this.Source = ResultUtils.ReadString(reader);
                return true;
            }

            if (reader.Name == "truncated")
            {
                this.Truncated = ResultUtils.ReadBool(reader);
                return true;
            }

            if (reader.Name == "in_reply_to_status_id")
            {
                this.InReplyToStatusId = ResultUtils.ReadLong(reader);
                return true;
            }

            if (reader.Name == "in_reply_to_user_id")
            {
                this.InReplyToUserId = ResultUtils.ReadLong(reader);
                return true;
            }

            if (reader.Name == "in_reply_to_screen_name")
            {
                this.InReplyToScreenName = ResultUtils.ReadString(reader);
                return true;
            }

            if (reader.Name == "favorited")
            {
                this.Favorited = ResultUtils.ReadBool(reader);
                return true;
            }

            if (reader.Name == "user")
            {
                // The reader is left on </user>. Returning true lets this loop meet that end tag
                // next, skip it as a non-element and continue.
                this.User = ExtendedUserInfo.Deserialize(reader);
                return true;
            }

            return false;
        }
    }
}
