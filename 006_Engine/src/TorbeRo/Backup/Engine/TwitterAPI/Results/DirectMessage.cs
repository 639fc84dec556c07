/*
 * Models one direct message read from a direct_message element, with both parties' ids, screen
 * names and user records. Deserialize passes that tag to the shared ResultInfo loop, which offers
 * each node to CheckReadElement. Scalar children go through ResultUtils, and the sender and
 * recipient elements are handed to ExtendedUserInfo.Deserialize. The creation time is kept as a
 * string for XML serialization and exposed as a DateTime through a converting property.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;

namespace TorbeRo.Backup.Engine.TwitterAPI.Results
{
    [Serializable]
    [XmlType("direct_message")]
    public class DirectMessage : ResultInfo
    {
        [XmlElement("id")]
        public Int64 Id { get; set; }

        [XmlElement("sender_id")]
        public Int64 SenderId { get; set; }

        [XmlElement("text")]
        public String Text { get; set; }

        [XmlElement("recipient_id")]
        public Int64 RecipientId { get; set; }

        /// <summary>
        /// Backing text for CreatedAt; after manual parsing it holds the setter's formatted output,
        /// not the element's raw text.
        /// </summary>
        [XmlElement("created_at")]
        public String CreatedAtStr { get; set; }

        /// <summary>
        /// XmlSerializer skips this property, so only CreatedAtStr is written or read by it.
        /// </summary>
        [XmlIgnore]
        public DateTime CreatedAt
        {
            // Uses the same pattern as ResultUtils.ReadDateTime. When the string is null or does
            // not match, TryParseExact leaves result at DateTime.MinValue instead of throwing.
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

        [XmlElement("sender_screen_name")]
        public String SenderScreenName { get; set; }

        [XmlElement("recipient_screen_name")]
        public String RecipientScreenName { get; set; }

        [XmlElement("sender")]
        public ExtendedUserInfo Sender { get; set; }

        [XmlElement("recipient")]
        public ExtendedUserInfo Recipient { get; set; }


        /// <summary>
        /// Returns null unless the next content node is a direct_message start tag.
        /// </summary>
        public static DirectMessage Deserialize(XmlReader reader)
        {
            return Deserialize<DirectMessage>(reader, "direct_message");
        }

        protected override bool CheckReadElement(XmlReader reader)
        {
            if (reader.NodeType != XmlNodeType.Element)
                return false;

            if (reader.Name == "id")
            {
                this.Id = ResultUtils.ReadLong(reader);
                return true;
            }

            if (reader.Name == "sender_id")
            {
                this.SenderId = ResultUtils.ReadLong(reader);
                return true;
            }

            if (reader.Name == "text")
            {
                this.Text = ResultUtils.ReadString(reader);
                return true;
            }

            if (reader.Name == "recipient_id")
            {
                this.RecipientId = ResultUtils.ReadLong(reader);
                return true;
            }

            if (reader.Name == "created_at")
            {
                // ReadDateTime parses the text, then the setter formats it again. An unparseable
                // created_at therefore ends up as DateTime.MinValue written in the pattern, and
                // the original text is lost.
                this.CreatedAt = ResultUtils.ReadDateTime(reader);
                return true;
            }

            if (reader.Name == "sender_screen_name")
            {
                this.SenderScreenName = ResultUtils.ReadString(reader);
                return true;
            }

            if (reader.Name == "recipient_screen_name")
            {
                this.RecipientScreenName = ResultUtils.ReadString(reader);
                return true;
            }

            if (reader.Name == "sender")
            {
                this.Sender = ExtendedUserInfo.Deserialize(reader);
                return true;
            }

            if (reader.Name == "recipient")
            {
                this.Recipient = ExtendedUserInfo.Deserialize(reader);
                return true;
            }

            return false;
        }
    }
}
