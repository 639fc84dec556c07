using System;
using System.IO;
using TorbeRo.Base.StreamImpl;
using TorbeRo.Client;

/// <summary>
/// Exposes an in-memory stream as a data source identified by a random GUID.
/// </summary>
internal class StreamDataSource : CloudFile2
{
    private Stream stream;
    private string id;

    public StreamDataSource(Stream stream)
    {
        this.stream = stream;
        // A new GUID per instance, so two sources over the same stream never share an id.
        id = Guid.NewGuid().ToString();
    }

    public override string Cp()
    {
        return id;
    }

    public override bool CQ()
    {
        return true;
    }

    public override string Cq()
    {
        return id;
    }

    public override string CR()
    {
        return id;
    }

    public override Stream Cr(ScanOptions options)
    {
        // Returns the same stream instance each time, so reads share its position.
        return stream;
    }

    public override long CS()
    {
        return stream.Length;
    }
}
