/*
 * Reads the XML result of a copy operation into an immutable record. ParseCopyResult moves forward
 * through the reader and keeps the text of the child elements it recognizes. It returns once it
 * reaches the end tag of either of two wrapper elements. The wrapper's start tag decides
 * IsDestination. If the stream ends without such an end tag, a ClientLibException is thrown.
 */
using TorbeRo.Base.Exceptions;
using TorbeRo.WalrusClient.Properties;
using StringTables;

internal class CopyObjectResult
{
    public readonly bool IsDestination;
    public readonly string SourceId;
    public readonly string SourceName;
    public readonly string TargetId;
    public readonly string TargetName;
    public readonly string Tag;
    public readonly string Signature;

    internal CopyObjectResult(bool isDestination, string sourceId, string sourceName, string targetId, string targetName,
                                      string tag, string signature)
    {
        this.IsDestination = isDestination;
        this.SourceId = sourceId;
        this.SourceName = sourceName;
        this.TargetId = targetId;
        this.TargetName = targetName;
        this.Tag = tag;
        this.Signature = signature;
    }

    public static CopyObjectResult ParseCopyResult(System.Xml.XmlReader reader)
    {
        // Starts as true and is changed only by a wrapper start tag, so the value that is returned
        // reflects the last wrapper that was opened.
        var isDestination = true;

        string sourceId = null;
        string sourceName = null;
        string targetId = null;
        string targetName = null;
        string tag = null;
        string signature = null;

        while (reader.Read())
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                // The first wrapper name marks the result as not a destination, and the second
                // marks it as a destination.
                if (reader.Name == StringTable.Text36())
                {
                    isDestination = false;

                }
                else if (reader.Name == StringTable.Text37())
                {
                    isDestination = true;

                }
                else if (reader.Name == StringTable.Text38())
                {
                    // ReadString takes the element's text content. Elements whose names are not
                    // listed are skipped. If an element repeats, its last value is kept.
                    sourceId = reader.ReadString();
                }
                else if (reader.Name == StringTable.Text39())
                {
                    sourceName = reader.ReadString();
                }
                else if (reader.Name == StringTable.Text40())
                {
                    targetId = reader.ReadString();
                }
                else if (reader.Name == StringTable.Text41())
                {
                    targetName = reader.ReadString();
                }
                else if (reader.Name == StringTable.Text42())
                {
                    tag = reader.ReadString();
                }
                else if (reader.Name == StringTable.Text43())
                {
                    signature = reader.ReadString();
                }
            }
            // This is a separate check rather than an else branch, so end tags are examined on
            // every pass. Only the two wrapper names end the loop.
            if (reader.NodeType == System.Xml.XmlNodeType.EndElement)
            {
                if (HttpHelper.AreEqual(reader.Name, StringTable.Text36(), StringTable.Text37()))
                {
                    // Fields whose elements never appeared are left null in the record.
                    return new CopyObjectResult(isDestination, sourceId, sourceName, targetId, targetName,
                                  tag, signature);
                }
            }
        }

        // Reached when the reader runs out before a wrapper end tag, for example on truncated
        // input.
        throw ClientLibException.CreateException(Resources.strFailedParseCopyObjectResult);
    }
}
