using System;
using System.IO;

namespace TorbeRo.Backup.Engine.PlanHistory
{
    /// <summary>A stored version of a file, as the history and the browse tree both hold it.</summary>
    public interface IFileVersion
    {
        DateTime ModifyDateUTC { get; }
        bool isSimple { get; }
        bool IsDifferential { get; }
        IFileVersion DifferentialParent { get; }
        FileAttributes? Attributes { get; }
        bool IsBroken { get; }
        string HistoryPath { get; }
        bool? IsCompressed { get; }
        bool? IsEncrypted { get; }
        long? OriginalSize { get; }
        long CompressedSize { get; }
    }
}
