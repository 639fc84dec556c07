using System.IO;
using System.Text;
using System.Xml;

namespace TorbeRo.Base.HttpUtil
{
    /// <summary>
    /// A bucket's versioning configuration: read from the server's answer (Parse) or made to be
    /// sent (Enabled, Suspended; GetBody gives the body). A bucket never configured has neither status.
    /// </summary>
    public class ObjectSource
    {
        public enum BucketVersioningInfoStatus
        {
            Enabled = 1,
            Suspended = 2,
        }

        private const string Namespace = "http://s3.amazonaws.com/doc/2006-03-01/";
        private const string RootElement = "VersioningConfiguration";
        private const string StatusElement = "Status";

        private readonly BucketVersioningInfoStatus status;

        private ObjectSource(BucketVersioningInfoStatus status)
        {
            this.status = status;
        }

        public BucketVersioningInfoStatus Status
        {
            get { return status; }
        }

        public static ObjectSource Enabled()
        {
            return new ObjectSource(BucketVersioningInfoStatus.Enabled);
        }

        public static ObjectSource Suspended()
        {
            return new ObjectSource(BucketVersioningInfoStatus.Suspended);
        }

        public static ObjectSource Parse(XmlReader reader)
        {
            BucketVersioningInfoStatus status = default(BucketVersioningInfoStatus);
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == StatusElement)
                {
                    string text = reader.ReadString();
                    if (text == BucketVersioningInfoStatus.Enabled.ToString())
                        status = BucketVersioningInfoStatus.Enabled;
                    else if (text == BucketVersioningInfoStatus.Suspended.ToString())
                        status = BucketVersioningInfoStatus.Suspended;
                }
            }
            return new ObjectSource(status);
        }

        /// <summary>The configuration as the XML body of a request.</summary>
        public Stream GetBody()
        {
            MemoryStream body = new MemoryStream();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = new UTF8Encoding(false);
            using (XmlWriter writer = XmlWriter.Create(body, settings))
            {
                writer.WriteStartElement(RootElement, Namespace);
                writer.WriteElementString(StatusElement, Namespace, status.ToString());
                writer.WriteEndElement();
            }
            body.Position = 0;
            return body;
        }
    }
}
