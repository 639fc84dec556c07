/*
 * Extends the basic user record with profile colours, counts, time zone data and follow flags,
 * read from a user element. CheckReadElement first offers each element to BasicUserInfo's version,
 * which handles shared names such as id, screen_name and status. Only after that does it test the
 * names added here. Dates and the UTC offset are stored as strings for XML serialization, with
 * DateTime and Int64 properties that convert on access. StatusInfo uses this class for the user
 * nested in a status.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;

namespace TorbeRo.Backup.Engine.TwitterAPI.Results
{
    [Serializable]
    [XmlType("user")]
    public class ExtendedUserInfo : BasicUserInfo
    {
        [XmlElement("profile_background_color")]
        public String ProfileBackgroundColor { get; set; }

        [XmlElement("profile_text_color")]
        public String ProfileTextColor { get; set; }

        [XmlElement("profile_link_color")]
        public String ProfileLinkColor { get; set; }

        [XmlElement("profile_sidebar_fill_color")]
        public String ProfileSidebarFillColor { get; set; }

        [XmlElement("profile_sidebar_border_color")]
        public String ProfileSidebarBorderColor { get; set; }

        [XmlElement("friends_count")]
        public Int64 FriendsCount { get; set; }

        [XmlElement("created_at")]
        public String CreatedAtStr { get; set; }

        [XmlIgnore]
        public DateTime CreatedAt
        {
            // Returns DateTime.MinValue when CreatedAtStr is null or does not fit the pattern,
            // because TryParseExact leaves result at its default when it fails.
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
                // When fed from ReadDateTime, this replaces the element text with the formatted
                // value, so CreatedAtStr never keeps the raw input after parsing.
                CreatedAtStr = value.ToString("ddd MMM dd HH:mm:ss zzz yyyy", CultureInfo.InvariantCulture);
            }
        }

        [XmlElement("favourites_count")]
        public Int64 FavouritesCount { get; set; }

        /// <summary>
        /// A plain field rather than a property, still mapped by its XmlElement name; UtcOffset
        /// reads and writes it.
        /// </summary>
        [XmlElement("utc_offset")]
        public String UtcOffsetStr;

        [XmlIgnore]
        public Int64 UtcOffset
        {
            get
            {
                // Empty or missing text means an offset of 0. Any other text must be an integer:
                // for example "-18000" gives -18000, and anything else makes Convert.ToInt64
                // throw.
                if (string.IsNullOrEmpty(UtcOffsetStr))
                    return 0;
                return Convert.ToInt64(this.UtcOffsetStr);
            }
            // ReadLong returns 0 for an empty utc_offset element, and this setter stores it as the
            // text "0".
            set { UtcOffsetStr = value.ToString(); }
        }

        [XmlElement("time_zone")]
        public String TimeZone { get; set; }

        [XmlElement("profile_background_image_url")]
        public String ProfileBackgroundImageUrl { get; set; }

        [XmlElement("profile_background_tile")]
        public String ProfileBackgroundTile { get; set; }

        [XmlElement("following")]
        public bool Following { get; set; }

        [XmlElement("notifications")]
        public bool Notificatinos { get; set; }

        [XmlElement("statuses_count")]
        public Int64 StatusesCount { get; set; }


        public static ExtendedUserInfo Deserialize(XmlReader reader)
        {
            return Deserialize<ExtendedUserInfo>(reader, "user");
        }

        protected override bool CheckReadElement(XmlReader reader)
        {

            if (reader.NodeType != XmlNodeType.Element)
                return false;

            // The base handles id, name, screen_name, location, description, profile_image_url,
            // url, protected, followers_count and status. A true result there means the element
            // has already been read.
            if (base.CheckReadElement(reader))
                return true;


            if (reader.Name == "profile_background_color")
            {
                this.ProfileBackgroundColor = ResultUtils.ReadString(reader);
                return true;
            }

            if (reader.Name == "profile_text_color")
            {
                this.ProfileTextColor = ResultUtils.ReadString(reader);
                return true;
            }

            if (reader.Name == "profile_link_color")
            {
                this.ProfileLinkColor = ResultUtils.ReadString(reader);
                return true;
            }

            if (reader.Name == "profile_sidebar_fill_color")
            {
                this.ProfileSidebarFillColor = ResultUtils.ReadString(reader);
                return true;
            }

            if (reader.Name == "profile_sidebar_border_color")
            {
                this.ProfileSidebarBorderColor = ResultUtils.ReadString(reader);
                return true;
            }

            if (reader.Name == "friends_count")
            {
                this.FriendsCount = ResultUtils.ReadLong(reader);
                return true;
            }

            // Parsed to a DateTime, then formatted again by the CreatedAt setter, the same path
            // DirectMessage uses.
            if (reader.Name == "created_at")
            {
                this.CreatedAt = ResultUtils.ReadDateTime(reader);
                return true;
            }

            if (reader.Name == "favourites_count")
            {
                this.FavouritesCount = ResultUtils.ReadLong(reader);
                return true;
            }

            if (reader.Name == "utc_offset")
            {
                // The text is parsed as a number first, so non-numeric text throws here rather
                // than later in the UtcOffset getter; the setter turns it back into text.
                this.UtcOffset = ResultUtils.ReadLong(reader);
                return true;
            }

            if (reader.Name == "time_zone")
            {
                this.TimeZone = ResultUtils.ReadString(reader);
                return true;
            }

            if (reader.Name == "profile_background_image_url")
            {
                this.ProfileBackgroundImageUrl = ResultUtils.ReadString(reader);
                return true;
            }

            // Kept as raw text, unlike the bool flags below, so the element's value is stored
            // unchanged.
            if (reader.Name == "profile_background_tile")
            {
                this.ProfileBackgroundTile = ResultUtils.ReadString(reader);
                return true;
            }

            if (reader.Name == "following")
            {
                // ReadBool accepts XmlConvert's true, false, 1 and 0; empty text gives false.
                this.Following = ResultUtils.ReadBool(reader);
                return true;
            }

            if (reader.Name == "notifications")
            {
                this.Notificatinos = ResultUtils.ReadBool(reader);
                return true;
            }

            if (reader.Name == "statuses_count")
            {
                this.StatusesCount = ResultUtils.ReadLong(reader);
                return true;
            }

            return false;
        }
    }
}
