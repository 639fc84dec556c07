using System;
using System.IO;
using System.Text;

namespace TorbeRo.Base.HttpUtil
{
    /// <summary>
    /// Writes a multipart/form-data body: WriteField(name, value) a field, WriteFile(name, fileName, contentType,
    /// stream) a file. The form's Content-Type (with its boundary) is put into the given headers at
    /// once; disposing writes the closing boundary and leaves the stream open.
    /// </summary>
    public class MultipartWriter : IDisposable
    {
        private readonly BinaryWriter writer;
        private readonly string boundary;
        private bool closed;

        public MultipartWriter(BinaryWriter writer, HeaderMap headers)
        {
            this.writer = writer;
            boundary = "----------" + Guid.NewGuid().ToString("N");
            headers["Content-Type"] = "multipart/form-data; boundary=" + boundary;
        }

        public void WriteField(string name, string value)
        {
            WriteText("--" + boundary + "\r\n");
            WriteText("Content-Disposition: form-data; name=\"" + name + "\"\r\n\r\n");
            WriteText((value ?? string.Empty) + "\r\n");
        }

        public void WriteFile(string name, string fileName, string contentType, Stream content)
        {
            WriteText("--" + boundary + "\r\n");
            WriteText("Content-Disposition: form-data; name=\"" + name + "\"; filename=\"" + fileName + "\"\r\n");
            WriteText("Content-Type: " + (string.IsNullOrEmpty(contentType) ? "application/octet-stream" : contentType) + "\r\n\r\n");
            writer.Flush();
            content.CopyTo(writer.BaseStream);
            WriteText("\r\n");
        }

        public void Dispose()
        {
            if (closed)
                return;
            closed = true;
            WriteText("--" + boundary + "--\r\n");
            writer.Flush();
        }

        private void WriteText(string value)
        {
            writer.Write(Encoding.UTF8.GetBytes(value));
        }
    }
}
