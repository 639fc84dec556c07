/*
 * Collects source files with entry names and times, then writes them all into one zip archive at
 * the highest compression level. Adding only records entries. Save locks every source path,
 * streams each file into its own zip entry in list order, and unlocks them in a finally block even
 * when writing fails. The modified time of an entry either comes from the caller or is read from
 * the source file when the entry is created.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using Obfuscated.Strings;

internal class ZipArchiveBuilder
{
    public List<ZipEntryInfo> Entries { get; private set; }

    public ZipArchiveBuilder()
    {
        Entries = new List<ZipEntryInfo>();
    }

    /// <summary>
    /// Missing sources are skipped silently here, while AddEntry adds an entry without checking
    /// that the file exists.
    /// </summary>
    public void AddFile(string sourcePath, string name, DateTime modifiedTime)
    {
        if (FileHelper.Exists(sourcePath))
        {
            AddEntry(sourcePath, name, modifiedTime);
        }
    }

    public void AddFile(string sourcePath, string name)
    {
        if (FileHelper.Exists(sourcePath))
        {
            AddEntry(sourcePath, name);
        }
    }

    /// <summary>
    /// The entry name is the file-name part of the path, so two sources with the same file name in
    /// different folders get the same entry name.
    /// </summary>
    public void AddFile(string sourcePath)
    {
        AddFile(sourcePath, PathHelper.GetFileName(sourcePath));
    }

    public void AddEntry(string sourcePath, string name, DateTime modifiedTime)
    {
        ZipEntryInfo entry = new ZipEntryInfo(name, modifiedTime, sourcePath);
        Entries.Add(entry);
    }

    public void AddEntry(string sourcePath, string name)
    {
        // This overload makes the entry read the file's last write time now, when it is added, not
        // when Save runs.
        ZipEntryInfo entry = new ZipEntryInfo(name, sourcePath);
        Entries.Add(entry);
    }

    public void Save(string zipPath)
    {
        // Every source is locked before the archive file is opened or written.
        foreach (ZipEntryInfo entry in Entries)
        {
            FileLockHelper.Lock(entry.SourcePath);
        }

        try
        {
            try
            {
                using (ZipOutputStream zip = new ZipOutputStream(FileHelper.CreateForWriting(zipPath)))
                {
                    // 9 is the zip library's highest compression level.
                    zip.SetLevel(9);
                    byte[] buffer = new byte[4096];

                    foreach (ZipEntryInfo entry in Entries)
                    {
                        ZipEntry zipEntry = new ZipEntry(entry.Name);
                        zipEntry.DateTime = entry.ModifiedTime;
                        zip.PutNextEntry(zipEntry);

                        using (FileStream input = FileHelper.OpenRead(entry.SourcePath))
                        {
                            int read;
                            // At end of file the last Read returns 0, so the loop makes one
                            // zero-length write, which adds nothing, and then stops.
                            do
                            {
                                read = input.Read(buffer, 0, buffer.Length);
                                zip.Write(buffer, 0, read);
                            }
                            while (read > 0);
                        }
                    }

                    zip.Finish();
                    zip.Close();
                }
            }
            catch (Exception ex)
            {
                // The error is logged and rethrown so the caller still sees the failure, and the
                // outer finally still unlocks the sources.
                Log2.Error2(StringTable.kO(), ex);
                throw;
            }
        }
        finally
        {
            // Runs after both success and failure and releases the same paths that were locked
            // before writing.
            foreach (ZipEntryInfo entry in Entries)
            {
                FileLockHelper.Unlock(entry.SourcePath);
            }
        }
    }
}

/// <summary>
/// Holds one pending zip entry: its name inside the archive, its timestamp and the file its bytes
/// are read from.
/// </summary>
internal class ZipEntryInfo
{
    public string Name { get; set; }

    public DateTime ModifiedTime { get; set; }

    public string SourcePath { get; set; }

    public ZipEntryInfo(string name, DateTime modifiedTime, string sourcePath)
    {
        Name = name;
        ModifiedTime = modifiedTime;
        SourcePath = sourcePath;
    }

    public ZipEntryInfo(string name, string sourcePath)
    {
        Name = name;
        SourcePath = sourcePath;
        // The timestamp is read once, when the entry is built, through the file metadata base
        // type.
        ModifiedTime = ((FileMetadataBase)new DatabaseFile(sourcePath)).GetLastWriteTime();
    }
}
