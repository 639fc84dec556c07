/*
 * Exposes an open stream as a CloudFile2 named by a new random GUID, which serves as data name,
 * listed name and id. It always reports that the data exists.
 */
using System;
using System.IO;
using TorbeRo.Base.StreamImpl;
using TorbeRo.Client;

internal class StreamDataSource : CloudFile2
{
    private Stream stream;
    private string id;

    public StreamDataSource(Stream stream)
    {
        this.stream = stream;
        id = Guid.NewGuid().ToString();
    }

    public override string GetDataName()
    {
        return id;
    }

    public override bool DataExists()
    {
        return true;
    }

    public override string GetListedName()
    {
        return id;
    }

    public override string GetDataId()
    {
        return id;
    }

    /// <summary>
    /// Returns the same stream on each call and ignores options, so the stream's position carries
    /// over between readers.
    /// </summary>
    public override Stream OpenData(ScanOptions options)
    {
        return stream;
    }

    public override long GetDataLength()
    {
        return stream.Length;
    }
}
