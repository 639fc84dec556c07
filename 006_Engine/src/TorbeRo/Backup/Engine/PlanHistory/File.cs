/*
 * Models one backed-up file in plan history: its history path, names, drive and deletion data, and
 * a list of FileVersion records. AddVersion re-sorts that list with FileVersion's ascending order
 * after each insert, so LastVersion, ModifyDate, LastVersionSize and LastVersionBroken can read
 * its tail as the newest version. GetDifferentialFileInfo walks the list from newest to oldest to
 * collect the chain of differential versions back to their full version, returning an empty chain
 * when any link is inconsistent. Equality, ordering and hashing all use HistoryPath, compared
 * without regard to case.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace TorbeRo.Backup.Engine.PlanHistory
{
    public class File : IComparable<File>, IComparable
    {
        internal int DBId { get; set; }
        internal int ParentID { get; set; }
        internal string FileName { get; private set; }
        public string FileDisplayName { get; set; }
        internal string HistoryPath { get; private set; }

        /// <summary>
        /// Returns DateTime.MinValue when there are no versions; otherwise returns the newest
        /// version's UTC time, so it compares directly with FileVersion.ModifyDateUTC.
        /// </summary>
        internal DateTime ModifyDate { 
            get 
            {
                if(LastVersion == null) 
                    return DateTime.MinValue;
                return LastVersion.ModifyDateUTC; 
            } 
            
        }
        internal int DriveDbID { get; set; }
        internal string DriveID { get; set; }
        internal DateTime DeletedDateUTC { get; set; }

        /// <summary>
        /// Relies on ascending order, so among versions with the same newest date, the advanced
        /// full one is last (simple before advanced, differential before full).
        /// </summary>
        public FileVersion LastVersion 
        { 
            get 
            { 
                if (Versions.Count == 0)
                    return null; 
                return Versions[Versions.Count - 1]; 
            } 
        }  // if there are no versions null is returned


        internal long LastVersionSize
        {
            get 
            {
                if(LastVersion == null) 
                    return 0;
                return LastVersion.CompressedSize;
            }
        }

        /// <summary>
        /// True only when every version at the newest modify date is broken; for example, an
        /// unbroken simple copy beside a broken advanced one makes it false.
        /// </summary>
        internal bool LastVersionBroken            
        {
            get 
            {
                if(LastVersion == null) 
                    return false;

                foreach(FileVersion v in Versions)
                {
                    if(v.ModifyDateUTC == ModifyDate && !v.IsBroken)
                        return false;
                }

                return true;
            }
        }
        internal bool FileExists { get; set; }

        public List<FileVersion> Versions { get; set; }

        internal FileVersion GetFileVersion(DateTime modifiedDate, bool isSimpleMode, bool isDifferential)
        {
            // A simple-mode lookup always searches for a non-differential version, whatever the
            // caller passed.
            if(isSimpleMode)
                isDifferential = false;

            foreach (FileVersion v in Versions)
            {
                if (v.ModifyDateUTC == modifiedDate &&
                    v.isSimple == isSimpleMode &&
                    v.IsDifferential == isDifferential)
                    return v;
            }

            return null;
        }

        /// <summary>
        /// Matches on date alone, so the first version in list order wins; under ascending order, a
        /// simple or differential version at that date is returned before an advanced full one.
        /// </summary>
        public FileVersion GetFileVersion(DateTime modifiedDate)
        {
            foreach (FileVersion v in Versions)
            {
                if (v.ModifyDateUTC == modifiedDate)
                    return v;
            }

            return null;
        }

        public bool IsContainBrokenVersions()
        {
            foreach (FileVersion v in Versions)
            {
                if (v.IsBroken)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// True when no version is unbroken, which includes an empty Versions list.
        /// </summary>
        public bool IsBroken()
        {
            foreach (FileVersion v in Versions)
            {
                if (!v.IsBroken)
                    return false;
            }

            return true;
        }      

        public bool DoNotDelete { get; set; }

        public string GetDirectoryName()
        {
            return HistoryPathHelper.GetHistoryFolderNameFromHistoryPath(HistoryPath);
        }

        /// <summary>
        /// Both public constructors chain here through this(), so every File starts with a
        /// non-null, empty Versions list.
        /// </summary>
        private File()
        {
            DriveDbID = 0;
            Versions = new List<FileVersion>();
        }
        public File(string historyPath)
            : this()
        {
            HistoryPath = historyPath;            
            // FileName holds the lower-cased display name, whereas the three-argument constructor
            // stores fileName exactly as given.
            FileDisplayName = HistoryPathHelper.GetFileNameFromHistoryPath(HistoryPath);
            FileName = FileDisplayName.ToLower();
        }

        public File(string historyPath, string fileName, string fileDisplayName)
            : this()
        {
            this.HistoryPath = historyPath;
            this.FileName = fileName;
            this.FileDisplayName = fileDisplayName;
        }
       
        /// <summary>
        /// Determines whether the specified Object is equal to the current Object.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Follows CompareTo, so Files are equal when their HistoryPath values match ignoring
            // case; null or a non-File gives -1 and is therefore never equal.
            return (this.CompareTo(obj) == 0);
        }

        public override int GetHashCode()
        {
            // Uses the same current-culture, case-insensitive rule as String.Compare in CompareTo,
            // so Files that are equal produce the same hash.
            return StringComparer.CurrentCultureIgnoreCase.GetHashCode(HistoryPath);
        }

        #region IComparable<File> Members
        /// <summary>
        /// Compares the current instance with another object of the same type and returns an integer that indicates whether the current instance precedes, follows, or occurs in the same position in the sort order as the other object
        /// </summary>
        public int CompareTo(File other)
        {
            // other must be non-null, because its HistoryPath is read directly.
            return String.Compare(HistoryPath, other.HistoryPath, true);
        }
        #endregion

        #region IComparable Members
        /// <summary>
        /// Compares the current instance with another object of the same type and returns an integer that indicates whether the current instance precedes, follows, or occurs in the same position in the sort order as the other object
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
                return -1;
            
            if (!(obj is File))
                return -1;
            
            return CompareTo((File)obj);

        }
        #endregion

        /// <summary>
        /// Treats a version as disabled when its DBJobID is non-zero; FileVersion.UpdateVersion
        /// sets that id only for imported operations.
        /// </summary>
        public bool IsContainDisabledVersions()
        {
            foreach(FileVersion v in Versions)
            {
                if(v.DBJobID != 0)
                    return true;
            }

            return false;
        }

        public FileVersion AddVersion(DateTime modified, string cloudPath, long size, bool broken)
        {
            FileVersion fileVersion = new FileVersion(this, modified, size);

            // The cloudPath argument is stored in HistoryPath, not in CloudPath.
            fileVersion.HistoryPath = cloudPath;
            fileVersion.IsBroken = broken;

            Versions.Add(fileVersion);
            Versions.Sort(); // to move newly added version to the right position

            return fileVersion;
        }

        /// <summary>
        /// When nothing matches, logs an error and leaves the list unchanged.
        /// </summary>
        public void RemoveVersion(DateTime dateTime, bool isSimple, bool isDifferential)
        {
            FileVersion fileVersion = GetFileVersion(dateTime, isSimple, isDifferential);

            if (fileVersion != null)
                RemoveVersion(fileVersion);
            else
                Log2.ErrorFormat5("Cannot find removed version: {0}", dateTime.ToString());
        }

        public void RemoveVersion(FileVersion version)
        {
            if(version == null)
            {
                Log2.Error3("File version is null");
                return;
            }

            // FileVersion does not override Equals, so List.Remove removes only this exact
            // instance; an instance that is not in the list is ignored.
            Versions.Remove(version);
        }
        
        /// <summary>
        /// Walks versions newest to oldest, gathering unbroken differentials that share one parent
        /// id, then the full version they name, and stops there. Example: with [F(id 7, advanced,
        /// MD5 calculated), D1(parent 7), D2(parent 7, broken)], D2 is skipped, D1 is added with
        /// parentID 7, and then F is accepted, giving the list [D1, F], NextDifferentialIndex 2,
        /// Totaldiffsize equal to D1's size and FullVersionSize equal to F's size.
        /// </summary>
        public GetDifferentialFileInfoData GetDifferentialFileInfo()
        {
            GetDifferentialFileInfoData data = new GetDifferentialFileInfoData();

            // A simple newest version is returned alone, with index 0 and no DifferentialParent,
            // and the chain walk is skipped.
            if (LastVersion != null && LastVersion.isSimple)
            {
                data.DifferentialVersions.Add(LastVersion);
                return data;
            }
             
            // 0 means no differential has been seen yet, so a full version met first is accepted
            // without a parent check and forms a chain of its own.
            int parentID = 0;
             
            for (int i = Versions.Count - 1; i >= 0; i--)
            {
                // Broken versions are skipped rather than ending the chain; only broken versions
                // other than the newest are logged.
                if (Versions[i].IsBroken)
                {
                    if (Versions[i] != LastVersion)
                        Log2.WarnFormat4("Version is broken. Ignoring it for file: {0}. Modified date: {1}", Versions[i].HistoryPath, Versions[i].ModifyDateUTC);
                    continue;
                }

                // A full version reached after differentials must be the one whose DBId they all
                // name as their parent.
                if (!Versions[i].IsDifferential && parentID != 0 && parentID != Versions[i].DBId)
                {
                    Log2.WarnFormat5("Version is broken. Full id is not parent for some versions for file: {0}", Versions[i].HistoryPath);
                    data.DifferentialVersions.Clear(); // delete invalid URLs from list
                    break;
                }

                // A full version can anchor the chain only if it is advanced and has its MD5
                // calculated, as the next check also requires.
                if (!Versions[i].IsDifferential && Versions[i].isSimple)
                {
                    Log2.WarnFormat4("Full version is simple for file: {0}. Modified date: {1}", Versions[i].HistoryPath, Versions[i].ModifyDateUTC);
                    data.DifferentialVersions.Clear(); // delete invalid URLs from list
                    break;
                }

                if (!Versions[i].IsDifferential && !Versions[i].IsMd5Calculated)
                {
                    Log2.WarnFormat4("MD5 for Full version is not calculated: {0}. Modified date: {1}", Versions[i].HistoryPath, Versions[i].ModifyDateUTC);
                    data.DifferentialVersions.Clear(); // delete invalid URLs from list
                    break;
                }
                
                data.NextDifferentialIndex++;
                data.DifferentialVersions.Add(Versions[i]);

                if (!Versions[i].IsDifferential)
                {
                    data.FullVersionSize = Versions[i].CompressedSize;
                    data.DifferentialParent = Versions[i];
                    break;
                }
                else
                {
                    data.Totaldiffsize += Versions[i].CompressedSize;
                    // Every differential in the chain must share the first one's parent id.
                    if (parentID == 0)
                        parentID = Versions[i].DBDifferentialParentID;
                    else if (parentID != Versions[i].DBDifferentialParentID)
                    {
                        Log2.WarnFormat5("Last versions have different differential parent for file: {0}", Versions[i].HistoryPath);
                        data.DifferentialVersions.Clear(); // delete invalid URLs from list
                        break;
                    }

                }
            }

            // Reached when the walk runs out of versions without finding a full one, for example
            // when only differentials remain; the whole list is logged and the chain is discarded.
            if (data.DifferentialParent == null && data.DifferentialVersions.Count > 0)
            {
                Log2.ErrorFormat5("Differential parent is null for file: {0}", HistoryPath);
                for (int i = Versions.Count - 1; i >= 0; i--)
                {
                    Log2.FatalFormat3("Version {0}. Modified date: {1}. Mode: {2}. Broken: {3}. Is Differential: {4}. MD5 calculated: {5}. ID: {6}. Diff Parent ID: {7}",
                        i,
                        Versions[i].ModifyDateUTC,
                        Versions[i].isSimple ? "simple" : "advanced",
                        Versions[i].IsBroken,
                        Versions[i].IsDifferential,
                        Versions[i].IsMd5Calculated,
                        Versions[i].DBId,
                        Versions[i].DBDifferentialParentID);
                }
                data.DifferentialVersions.Clear(); // delete invalid URLs from list
            }

            // After any clearing, the index ends at 0, so a failed walk looks the same to callers
            // as having no usable chain.
            if (data.DifferentialVersions.Count == 0)
                data.NextDifferentialIndex = 0; // restart

            return data;
        }

        /// <summary>
        /// Holds the result of GetDifferentialFileInfo: versions newest first ending at the full
        /// parent, with NextDifferentialIndex equal to their count.
        /// </summary>
        public class GetDifferentialFileInfoData
        {
            public GetDifferentialFileInfoData()
            {
                NextDifferentialIndex = 0;
                DifferentialParent = null;
                Totaldiffsize = 0;
                FullVersionSize = 0;
                DifferentialVersions = new List<FileVersion>();
            }
            
            public List<FileVersion> DifferentialVersions { get; set; }
            
            public int NextDifferentialIndex { get; set; }

            public FileVersion DifferentialParent { get; set; }

            public long FullVersionSize { get; set; }

            public long Totaldiffsize { get; set; }

            /// <summary>
            /// Gives the full parent's page size, or 0 when there is no parent, as in the
            /// simple-version result.
            /// </summary>
            public int PageSize {
                get
                {
                    if (DifferentialParent != null)
                        return DifferentialParent.DifferentialPageSize;
                    return 0;
                }
            }
        }
    }
}
