/*
 * Root object of the console settings file, holding GeneralOptions and ConsoleOptions and
 * converting to and from XML through ContentDeserializer with a fixed list of extra types. The
 * file path is the static FileName, which SettingsManager sets before calling Load. Load returns
 * defaults when the file is missing, and on a read error it also moves the bad file aside. Save
 * logs failures instead of throwing them.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using TorbeRo.Backup.Engine.Options;

namespace TorbeRo.Backup.Engine.Options
{
	[XmlType(TypeName = "Serializer")]
	[System.Reflection.Obfuscation]
    [System.Serializable]
	public class Serializer
	{
        /// <summary>
        /// Never changed within this class; when false, the ConsoleOptions getter returns null.
        /// </summary>
        bool m_savePreferences = true;

        /// <summary>
        /// NonSerialized only affects binary serialization; the XML output comes from the public
        /// properties below.
        /// </summary>
        [NonSerialized] private GeneralOptions m_generalOptions;
	    [NonSerialized] private ConsoleOptions m_consoleOptions;

        private static Type[] s_types;

		[System.Xml.Serialization.XmlElement("GeneralOptions")]
		public GeneralOptions GeneralOptions
		{
			get
			{
				// Lazy default, so a file without a GeneralOptions element still yields a usable
				// object.
				if (m_generalOptions == null)
				{
					m_generalOptions = new GeneralOptions();
				}
				return m_generalOptions;
			}
			set { m_generalOptions = value; }
		}

		[System.Xml.Serialization.XmlElement("ConsoleOptions")]
		public ConsoleOptions ConsoleOptions
		{
			get
		    {
                if (!m_savePreferences)
                    return null;

                if (m_consoleOptions == null)
				{
					m_consoleOptions = new ConsoleOptions();
				}
				return m_consoleOptions;
			}
			set { m_consoleOptions = value; }
		}
		
		public static string FileName { get; set; }

		public static Type[] Types
		{
			get
			{
				if (s_types == null)
				{
                    // Extra types handed to ContentDeserializer for both loading and saving; the
                    // array is built once and then reused.
                    s_types = new Type[] { typeof(System.Collections.Specialized.StringCollection),
                        typeof(TorbeRo.Backup.Engine.Utils.Options.Proxer), typeof(GeneralOptions),
                        typeof(NotificationDefaults), typeof(InstanceSettings)};
				}
				return s_types;
			}
		}


        public static Serializer Load()

        {
            try
            {
                if (File.Exists(FileName))
                {
                    return ContentDeserializer<Serializer>.Load(FileName, Types);
                }

                return new Serializer();
            }
            catch (Exception ex)
            {

                Log2.Error2("Error occurred on loading console settings. Settings changed to default", ex);
                try
                {
                    // The backup name is the original path plus a local timestamp from year down
                    // to seconds, then ".bak".
                    string newName = string.Format("{0}.{1:yyyyMMddHHmmss}.bak", FileName, DateTime.Now);
                   
                    var fileInfo = new FileInfo(FileName);

                    if (fileInfo.Exists)
                    {
                        fileInfo.MoveTo(newName);

                        Log2.ErrorFormat5("Bad settings file moved to {0}", newName);
                    }
                }
                catch (Exception ex2)
                {

                    Log2.Error2("Filed to create backup settings file", ex2);
                }

                // Defaults are returned even when moving the bad file failed.
                return new Serializer();
            }
        }

	    public static void Save(Serializer target)
	    {
	        try
	        {
	            ContentDeserializer<Serializer>.Save(FileName, target, Types, false);

	        }
	        catch (Exception ex)
	        {

	            Log2.Error2("Error occurred on saving console settings.", ex);
	        }

	    }
	}
}
