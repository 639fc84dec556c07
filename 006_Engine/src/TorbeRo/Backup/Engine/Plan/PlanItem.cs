using System;
using System.Collections.Generic;
using TorbeRo.Backup.CommonUtils;

namespace TorbeRo.Backup.Engine.Plan
{
    /// <summary>
    /// Plan path that compares, equates and hashes case-insensitively and ignores trailing
    /// backslashes, so "C:\Data\" and "c:\data" are the same item.
    /// </summary>
    public class PlanItem : IComparable<PlanItem>, IComparable
    {
        public PlanItem() { }

        public PlanItem(string path) { Path = path; }

        public string Path { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public string ComparablePath
        {
            get
            {
                // Throws when Path is null. Lower-casing uses the current culture.
                var path = Path.ToLower().TrimEnd('\\');
                // The separator appended after trimming keeps the compared form uniform even when
                // the path was only backslashes and trims to empty.
                path += CommonMessages.SEPARATOR_1;
                return path;
            }
        }

        /// <summary>
        /// Ordinal-free string comparison of the normalized forms; throws when other is null.
        /// </summary>
        public int CompareTo(PlanItem other)
        {
            return ComparablePath.CompareTo(other.ComparablePath);
        }

        /// <summary>
        /// Null or a non-PlanItem sorts before this item and is never equal to it.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (null == obj)
            {
                return -1;
            }
            if (!(obj is PlanItem))
            {
                return -1;
            }
            return CompareTo((PlanItem) obj);
        }

        public override bool Equals(object obj)
        {
            return 0 == CompareTo(obj);
        }

        public override int GetHashCode()
        {
            // Hashes the same normalized form Equals uses, so equal items land in the same bucket.
            return ComparablePath.GetHashCode();
        }
    }

    /// <summary>
    /// List of Plan Items
    /// </summary>
    public class PlanItems : List<PlanItem>, ICloneable
    {
        public void AddPath(string path)
        {
            Add(new PlanItem(path));
        }

        /// <summary>
        /// Converts string list to plan item list 
        /// </summary>
        public void AddPaths(IEnumerable<string> paths)
        {
            foreach (string s in paths)
            {
                Add(new PlanItem(s));
            }
        }

        /// <summary>
        /// Perfoms deep copy 
        /// </summary>
        public object Clone()
        {
            // Builds new items from the paths, so the copy shares no PlanItem instances with the
            // source.
            var list = new PlanItems();
            foreach (var item in this)
            {
                list.AddPath(item.Path);
            }
            return list;
        }

        public void Add(string path) { AddPath(path); }
    }
}
