using System.IO;
using System.Text;
using System.Xml;

namespace TorbeRo.Base.HttpUtil
{
    /// <summary>
    /// A storage server's answer: status, headers and body. The body can be taken once as a stream
    /// (<see cref="ResponseStream"/>), or read as text (<see cref="Content"/>, read once and kept)
    /// or XML.
    /// </summary>
    public class StorageResponse
    {
        private const string RequestIdHeader = "x-amz-request-id";

        private readonly Status status;
        private readonly HeaderMap headers;
        private readonly Stream body;
        private string content;

        public StorageResponse(Status status, HeaderMap headers, Stream body)
        {
            this.status = status;
            this.headers = headers ?? new HeaderMap();
            this.body = body;
        }

        public Status Status
        {
            get { return status; }
        }

        public HeaderMap Headers
        {
            get { return headers; }
        }

        /// <summary>The server's id of the request, for support, when it sent one.</summary>
        public string RequestId
        {
            get { return headers[RequestIdHeader]; }
        }

        public Stream ResponseStream
        {
            get { return content != null ? new MemoryStream(Encoding.UTF8.GetBytes(content)) : body; }
        }

        /// <summary>The body as UTF-8 text; empty when there is none.</summary>
        public string Content
        {
            get
            {
                if (content == null)
                {
                    if (body == null)
                    {
                        content = string.Empty;
                    }
                    else
                    {
                        using (StreamReader reader = new StreamReader(body, Encoding.UTF8))
                            content = reader.ReadToEnd();
                    }
                }
                return content;
            }
        }

        /// <summary>A reader over the body's XML; DTDs are ignored and nothing outside is resolved.</summary>
        public XmlReader XmlContent
        {
            get
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.DtdProcessing = DtdProcessing.Ignore;
                settings.XmlResolver = null;
                return XmlReader.Create(new StringReader(Content), settings);
            }
        }
    }
}
