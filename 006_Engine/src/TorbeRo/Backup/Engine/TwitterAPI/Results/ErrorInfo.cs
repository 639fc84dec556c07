/*
 * Captures an error reply, a hash element with request and error text children, through the shared
 * ResultInfo loop. Deserialize returns null when the reader is not on a hash start tag, and any
 * other child element is skipped node by node.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace TorbeRo.Backup.Engine.TwitterAPI.Results
{
    [Serializable]
    [XmlRoot("hash")]
    public class ErrorInfo : ResultInfo
    {
        [XmlElement("request")]
        public String Request;

        [XmlElement("error")]
        public String Error;

        public static ErrorInfo Deserialize(XmlReader reader)
        {
            return Deserialize<ErrorInfo>(reader, "hash");
        }

        protected override bool CheckReadElement(XmlReader reader)
        {
            if (reader.NodeType != XmlNodeType.Element)
                return false;

            if (reader.Name == "request")
            {
                Request = ResultUtils.ReadString(reader);
                return true;
            }

            if (reader.Name == "error")
            {
                Error = ResultUtils.ReadString(reader);
                return true;
            }

            return false;
        }
    }
}
