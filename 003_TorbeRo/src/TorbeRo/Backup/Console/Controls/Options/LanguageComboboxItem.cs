namespace TorbeRo.Backup.Console.Controls.Options
{
    /// <summary>
    /// Provides abilities to describe language options in a combobox
    /// </summary>
    public class LanguageComboboxItem
    {
        private readonly string m_displayName;

        /// <summary>Name</summary>
        public string Name;

        /// <summary>Returns display name</summary>
        public string DisplayName
        {
            get
            {
                return m_displayName;
            }
        }

        /// <summary>Creates a new object</summary>
        /// <param name="displayName">Display Name</param>
        /// <param name="name">Name</param>
        public LanguageComboboxItem(string displayName, string name)
        {
            m_displayName = displayName;
            Name = name;
        }

        /// <summary>Creates a new object</summary>
        /// <param name="name">Name</param>
        public LanguageComboboxItem(string name)
        {
            // Leaves the display name null; meant as a probe for MatchesName.
            Name = name;
        }

        /// <summary>Determines if the object refers to the same language as another object</summary>
        public bool MatchesName(LanguageComboboxItem other)
        {
            // Ordinal, case-sensitive comparison of Name only. other must not be null.
            return Name == other.Name;
        }
    }
}
