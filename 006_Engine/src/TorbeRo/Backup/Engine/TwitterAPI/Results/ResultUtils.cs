/*
 * Static helpers that read one element's text and convert it; each one leaves the reader past that
 * element's end tag.
 */
using System;
using System.Globalization;
using System.Xml;

namespace TorbeRo.Backup.Engine.TwitterAPI.Results
{
    public class ResultUtils
    {
        public static System.Int64 ReadLong(XmlReader reader)
        {
            return ReadLong(reader, 0);
        }

        public static System.Int64 ReadLong(XmlReader reader, System.Int64 defaultValue)
        {
            String strValue = reader.ReadElementContentAsString();
            // Empty text, as from <id/> or <id></id>, gives defaultValue. Non-numeric or
            // out-of-range text makes Convert.ToInt64 throw.
            System.Int64 result = String.IsNullOrEmpty(strValue) ? defaultValue : Convert.ToInt64(strValue);
            return result;
        }

        public static bool ReadBool(XmlReader reader)
        {
            return ReadBool(reader, false);
        }

        public static bool ReadBool(XmlReader reader, bool defaultValue)
        {
            String strValue = reader.ReadElementContentAsString();
            // XmlConvert.ToBoolean accepts true, false, 1 and 0 and throws on other text, such as
            // True.
            bool result = String.IsNullOrEmpty(strValue) ? defaultValue : XmlConvert.ToBoolean(strValue);
            return result;
        }

        public static System.String ReadString(XmlReader reader)
        {
            return reader.ReadElementContentAsString();
        }

        public static DateTime ReadDateTime(XmlReader reader)
        {
            String str = reader.ReadElementContentAsString();
            DateTime result = new DateTime();
            // Expects weekday, month, day, time, offset and year in that order. On failure, result
            // becomes DateTime.MinValue and no exception is raised.
            DateTime.TryParseExact(str, "ddd MMM dd HH:mm:ss zzz yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out result);
            return result;
        }
    }
}
