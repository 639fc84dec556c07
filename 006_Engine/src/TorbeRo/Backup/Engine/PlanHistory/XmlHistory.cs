/*
 * Persists a plan's history as XML, rewriting the whole file after each change. GetHistory loads
 * it from the plan's path, or starts empty there if the file is missing or unreadable. Saves
 * happen under FilesLock.
 */
using System;
using System.Xml.Serialization;

namespace TorbeRo.Backup.Engine.PlanHistory
{
    public class XmlHistory : History
    {
        public string FilePath { get; set; }

        public XmlHistory(string filePath) : this()
        {
            FilePath = filePath;
        }

        public XmlHistory()
        {
            
        }

        public override void AddFile(File file)
        {
            // The add and its save happen as one step for callers that share this lock.
            lock (FilesLock)
            {
                base.AddFile(file);

                Save();
            }
        }

        public override void UpdateFile(File file)
        {
            lock (FilesLock)
            {
                Save();
            }
        }


        private void Save()
        {
            string tempFilePath = FilePath + ".bak";

            XmlFile<XmlHistory>.Save(tempFilePath, this, null, false);

            // Runs only once serialization succeeded, so a failed write leaves FilePath untouched.
            FileSystemProvider.ReplaceFileOrFolder(tempFilePath, FilePath, true);
        }
        private static XmlHistory FromXml(string path)
        {
            XmlHistory xml = XmlFile<XmlHistory>.Load(path);
            xml.FilePath = path;
            return xml;
        }

        public static History GetHistory(TorbeRo.Backup.Engine.Plan.Plan plan)
        {
            var xmlPath = CommonUtils2.GetHistoryPath(plan);
            try
            {
                if (FileSystemProvider.FileOrFolderExist(xmlPath))
                {
                    return FromXml(xmlPath);
                }
            }
            catch (Exception e)
            {
                CB.Log.Write(String.Format("Failed to read history file {0}", xmlPath), e);
            }
            // Covers both a missing file and a logged load failure; the next save writes to this
            // path.
            return new XmlHistory(xmlPath);

        }

    }


}
