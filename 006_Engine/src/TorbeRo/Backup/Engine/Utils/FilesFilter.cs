using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TorbeRo.Backup.Engine.Utils;

namespace TorbeRo.Backup.Engine.Utils
{
    /// <summary>
    /// Represents a filter for selecting files
    /// </summary>
    [Serializable]
    public class FilesFilter : ICloneable
    {
        /// <summary>
        /// Gets or Sets type of filter
        /// </summary>
        public FilterTypes FilterType
        {
            get { return filterType; }
            set { filterType = value; }
        }

        /// <summary>
        /// Gets or sets masks collection 
        /// </summary>
        public List<string> Filters
        {
            get { return filters; }
            // A null assignment becomes an empty list, so the mask loops never see a null
            // collection.
            set { filters = value ?? new List<string>(); }
        }

        /// <summary>
        /// When false, ShouldInclude rejects hidden or system files before any mask is applied.
        /// </summary>
        public bool IncludeSystemAndHidden
        {
            get { return includeSystemAndHidden; }
            set { includeSystemAndHidden = value; }
        }

        /// <summary>
        /// Check is file marked with System or Hidden attributes 
        /// </summary>
        /// <param name="path">File to check</param>
        /// <returns>true - file is hidden or system, false - otherwise</returns>
        public static bool IsHiddenOrSystem(string path)
        {
            // Either attribute alone is enough to count the file as hidden or system.
            var fileAttributes = File.GetAttributes(path);
            return (fileAttributes & FileAttributes.Hidden) == FileAttributes.Hidden || (fileAttributes & FileAttributes.System) == FileAttributes.System;
        }

        /// <summary>Function checks if specified file or folder passing file mask.</summary>
        /// <param name="pathToCheck">File to check</param>
        /// <returns><see langword="true" /> if file passes the Filter otherwise <see langword="false" />.</returns>
        public bool IsIncluded(string pathToCheck)
        {
            return ShouldInclude(pathToCheck, false);
        }

        /// <summary>Function checks if specified file or folder passing file mask.</summary>
        /// <param name="pathToCheck">File to check</param>
        /// <param name="ignoreSystemAndHidden">skip the system and hidden check</param>
        /// <returns><see langword="true" /> if file passes the Filter otherwise <see langword="false" />.</returns>
        internal bool ShouldInclude(string pathToCheck, bool ignoreSystemAndHidden)
        {
            // The attribute check runs first, so a hidden or system file is rejected even under
            // NoFilter unless the caller sets ignoreSystemAndHidden or IncludeSystemAndHidden is
            // true.
            if (!ignoreSystemAndHidden && !string.IsNullOrEmpty(pathToCheck) && !includeSystemAndHidden && IsHiddenOrSystem(pathToCheck))
                return false;

            // NoFilter accepts any path, including an empty one, once the attribute check has
            // passed.
            if (FilterType == FilterTypes.NoFilter)
                return true;

            // With a mask filter active, an empty or null path never passes.
            if (string.IsNullOrEmpty(pathToCheck))
                return false;

            // Masks are matched against the file name only, not the folder part of the path.
            string name = PathHelper.GetFileName(pathToCheck);

            bool matchinFile = false;

            if (!string.IsNullOrEmpty(pathToCheck))
            {
                // The first matching mask is enough; with an empty mask list nothing matches, so
                // an exclude filter passes everything and an include filter passes nothing.
                foreach (string mask in this.filters)
                {
                    if (MatchesMask(name, mask))
                    {
                        matchinFile = true;
                        break;
                    }
                }
            }

            if (FilterType == FilterTypes.UseExcludeMask)
                return !matchinFile;
            if (FilterType == FilterTypes.UseIncludeMask)
                return matchinFile;
            // Any FilterTypes value other than the three handled here throws.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Filters files with masks
        /// </summary>
        /// <param name="path">Folder to filter</param>
        /// <returns>Selected files</returns>
        public string[] GetFilteredFiles(string path)
        {
            // A set, so a file matched by several masks is returned once. For example, "a.txt"
            // matched by both "*.txt" and "a.*" appears a single time.
            HashSet<string> matchFiles = new HashSet<string>();
            foreach (string mask in filters)
            {
                foreach (string file in Directory.GetFiles(path, mask, SearchOption.TopDirectoryOnly))
                {
                    matchFiles.Add(file);
                }
            }

            // Include mode returns only the files that the masks found and never lists the whole
            // folder.
            if (filterType == FilterTypes.UseIncludeMask)
                return matchFiles.ToArray();

            // The full listing is built only for the NoFilter and exclude modes.
            var allFiles = new HashSet<string>();
            foreach (string file in Directory.GetFiles(path))
            {
                allFiles.Add(file);
            }


            if (filterType == FilterTypes.NoFilter)
                return allFiles.ToArray();

            if (filterType == FilterTypes.UseExcludeMask)
            {
                // The loop iterates over a copy because removing entries from a HashSet while
                // enumerating it would throw.
                var removeEx = allFiles.ToArray();
                for (int i = 0; i < removeEx.Length; i++)
                {
                    if (!matchFiles.Contains(removeEx[i]))
                        continue;
                    allFiles.Remove(removeEx[i]);
                }
                return allFiles.ToArray();
            }

            //should never get here
            return new string[0];
        }

        /// <summary>
        /// The wildcard mask is turned into an anchored, case-insensitive regex. "?" matches one
        /// character and "*" matches any run, and everything else is literal. For example, "*.TXT"
        /// becomes ^(?i).*\.TXT$ and matches "report.txt" but not "report.txt.bak".
        /// </summary>
        public static bool MatchesMask(string toCheck, string mask)
        {
            // The mask is escaped first, so the replacements act on the escaped forms "\?" and
            // "\*" and regex characters in the mask stay literal.
            string pattern = "^(?i)" + Regex.Escape(mask).Replace("\\" + "?", ".").Replace("\\" + "*", ".*") + "$";
            return Regex.IsMatch(toCheck, pattern, RegexOptions.IgnoreCase);
        }

        public static bool MatchesAnyMask(string toCheck, IEnumerable<string> masks)
        {
            // With an empty mask sequence this returns false.
            return masks.Any(mask => MatchesMask(toCheck, mask));
        }

        private FilterTypes filterType = FilterTypes.NoFilter;
        private List<string> filters = new List<string>();

        private bool includeSystemAndHidden = false;

        /// <summary>
        /// The mask list is copied, so later edits to the clone's list do not touch this filter.
        /// </summary>
        public object Clone()
        {
            return new FilesFilter()
            {
                FilterType = FilterType,
                Filters = new List<string>(Filters),
                IncludeSystemAndHidden = IncludeSystemAndHidden
            };
        }

        /// <summary>Whether the filter takes the path (system and hidden files too).</summary>
        internal bool Apply(string pathToCheck) { return ShouldInclude(pathToCheck, true); }
    }
}
