/*
 * Holds the core fields of a user record and fills them by hand from an XmlReader. Deserialize
 * gives the shared loop in ResultInfo the tag name user. That loop offers every node to
 * CheckReadElement, which matches a child element by name, reads its text through ResultUtils and
 * returns true. For any other node it returns false, and the loop then advances one node itself. A
 * nested status element is read by StatusInfo's own loop.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace TorbeRo.Backup.Engine.TwitterAPI.Results
{
    /// <summary>
    /// ExtendedUserInfo tries this class's CheckReadElement first, so any element name matched here
    /// is never reached by the subclass's own tests.
    /// </summary>
    [Serializable]
    [XmlType("basicuser")]
    public class BasicUserInfo : ResultInfo
    {
        [XmlElement("id")]
        public Int64 Id { get; set; }

        [XmlElement("name")]
        public String Name { get; set; }

        [XmlElement("screen_name")]
        public String ScreenName { get; set; }

        [XmlElement("location")]
        public String Location { get; set; }

        [XmlElement("description")]
        public String Description { get; set; }

        [XmlElement("profile_image_url")]
        public String ProfileImageUrl { get; set; }

        [XmlElement("url")]
        public String Url { get; set; }

        [XmlElement("protected")]
        public bool Protected { get; set; }

        [XmlElement("followers_count")]
        public Int64 FollowersCount { get; set; }

        [XmlElement("status")]
        public StatusInfo Status { get; set; }

        /// <summary>
        /// Returns null unless the reader's next content node is a user start tag; an empty
        /// &lt;user/&gt; gives an instance with every field at its default.
        /// </summary>
        public static BasicUserInfo Deserialize(XmlReader reader)
        {
            return Deserialize<BasicUserInfo>(reader, "user");
        }

        protected override bool CheckReadElement(XmlReader reader)
        {

            // End tags, text and whitespace return false, so the loop calls Read and moves past
            // them.
            if (reader.NodeType != XmlNodeType.Element)
                return false;

            if (reader.Name == "id")
            {
                this.Id = ResultUtils.ReadLong(reader);
                return true;
            }

            if (reader.Name == "name")
            {
                this.Name = ResultUtils.ReadString(reader);
                return true;
            }

            if (reader.Name == "screen_name")
            {
                this.ScreenName = ResultUtils.ReadString(reader);
                return true;
            }

            if (reader.Name == "location")
            {
                this.Location = ResultUtils.ReadString(reader);
                return true;
            }

            if (reader.Name == "description")
            {
                this.Description = ResultUtils.ReadString(reader);
                return true;
            }

            if (reader.Name == "profile_image_url")
            {
                this.ProfileImageUrl = ResultUtils.ReadString(reader);
                return true;
            }

            if (reader.Name == "url")
            {
                this.Url = ResultUtils.ReadString(reader);
                return true;
            }

            if (reader.Name == "protected")
            {
                this.Protected = ResultUtils.ReadBool(reader);
                return true;
            }

            if (reader.Name == "followers_count")
            {
                this.FollowersCount = ResultUtils.ReadLong(reader);
                return true;
            }

            if (reader.Name == "status")
            {
                // StatusInfo.Deserialize stops on </status> without passing it. Returning true
                // makes the outer loop meet that end tag next, treat it as a non-element and step
                // over it.
                this.Status = StatusInfo.Deserialize(reader);
                return true;
            }

            return false;
        }
    }
}
