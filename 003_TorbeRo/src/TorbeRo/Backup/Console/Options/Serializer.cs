/*
 * Holds the console's settings and reads and writes them as XML at the path in the static
 * FileName, which must be set before Load or Save. Load and Save go through XmlSerializerHelper
 * and pass the Types list, so that the listed types can be serialized. When the file is missing,
 * or can't be read, Load gives back default settings instead of failing. Save logs any error and
 * does not throw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Utils.Options;

namespace TorbeRo.Backup.Console.Options
{
	/// <summary>
	/// Root element of settings file
	/// </summary>
	[Serializable]
	[System.Xml.Serialization.XmlType("Serializer")]
	public class Serializer
	{
		private bool m_savePreferences = true;
		[NonSerialized] private GeneralOptions m_generalOptions;
		[NonSerialized] private ConsoleOptions m_consoleOptions;

		public static string FileName { get; set; }

		[System.Xml.Serialization.XmlElement("GeneralOptions")]
		public GeneralOptions GeneralOptions
		{
			get
			{
                // Creating the object on first read means callers and the serializer never get a
                // null GeneralOptions, even when the XML file had no such element.
                if (m_generalOptions == null) m_generalOptions = new GeneralOptions();

                return m_generalOptions;
			}
			set
			{
				m_generalOptions = value;
			}
		}

		[System.Xml.Serialization.XmlElement("ConsoleOptions")]
		public ConsoleOptions ConsoleOptions
		{
			get
			{
				// When m_savePreferences is false, the getter returns null, so XmlSerializer
				// leaves the ConsoleOptions element out of the saved file.
				if (m_savePreferences == false)
					return null;

				if (m_consoleOptions == null)
					m_consoleOptions = new ConsoleOptions();

				return m_consoleOptions;
			}
			set
			{
				m_consoleOptions = value;
			}
		}

        private static List<Type> s_types;
        public static List<Type> Types
        {
            get
            {
                // The list is built once on first use and reused by both Load and Save.
                if (s_types == null)
                {
                    s_types = new List<Type>();
                    s_types.Add(typeof(System.Collections.Specialized.StringCollection));
                    s_types.Add(typeof(Proxer));
                    s_types.Add(typeof(GeneralOptions));
                    s_types.Add(typeof(NotificationDefaults));
                }
                return s_types;
            }
        }

        public static Serializer Load()
        {
            try
            {
                return (File.Exists(FileName) ? XmlSerializerHelper<Serializer>.Deserialize(FileName, Types.ToArray()) : new Serializer());
            }
            catch (Exception ex)
            {
                Log.Error("Error occured on loading console settings. Settings changed to default", ex);
                try
                {
                    // The backup name is the settings path followed by a 14-digit timestamp (year
                    // down to the second) and ".bak".
                    var backupFileName = string.Format("{0}.{1:yyyyMMddHHmmss}.bak", FileName, DateTime.Now);
					FileInfo fi = new FileInfo(FileName);
					if (fi.Exists)
					{
                        // Moving the bad file aside means the next Save writes a fresh file. It
                        // also keeps the broken content for inspection.
                        fi.MoveTo(backupFileName);
                        Log.Error("Bad settings file moved to {0}", backupFileName);
					}
                }
                catch (Exception ex2)
                {
                    Log.Error("Filed to create backup settings file", ex2);

                }
                // Defaults are returned even when the rename itself fails.
                return new Serializer();
            }
        }

		public static void Save(Serializer target)
		{
			try
			{
				XmlSerializerHelper<Serializer>.Serialize(FileName, target, Types.ToArray(), false);
			}
			catch (Exception ex)
			{
                Log.Error("Error occured on saving console settings.", ex);
			}
		}
	}
}
