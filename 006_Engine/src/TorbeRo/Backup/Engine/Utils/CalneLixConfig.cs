/*
 * Resolves the product type once per process. The static ProductType getter defaults to "desktop"
 * and, under a lock, replaces that with the Type read from an XML config file beside the executing
 * assembly when the file exists. The instance class is also the deserialization target for that
 * file.
 */
using System;
using System.IO;
using System.Reflection;

namespace TorbeRo.Backup.Engine.Utils
{
    /// <summary>
    /// CalneLixConfig
    /// </summary>
    [System.Reflection.Obfuscation]
    public class CalneLixConfig
    {
        private static string m_product = null;
        private static object m_lock = new object();

        /// <summary>
        /// Current product type
        /// </summary>
        public static string ProductType
        {
            get
            {
                if (string.IsNullOrEmpty(m_product))
                {
                    lock (m_lock)
                    {
                        // Checked again inside the lock, so a thread that waited on the lock does
                        // not read the file a second time.
                        if (string.IsNullOrEmpty(m_product))
                        {
                            // Set before the read, so a missing file or any exception leaves
                            // "desktop" as the result; exceptions are logged, not thrown.
                            m_product = "desktop";

                            try
                            {
                                string currentDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                                string configPath = Path.Combine(currentDir, "TorbeRo.Backup.config");

                                Log2.DebugFormat5("Current directory: {0}", currentDir);
                                Log2.DebugFormat5("Config file: {0}", configPath);

                                if (FileHelper.Exists(configPath))
                                {
                                    var config = ContentDeserializer<CalneLixConfig>.DeserializeFromXml(configPath);
                                    // An empty or missing Type in the file leaves m_product empty,
                                    // so the next get runs this block again.
                                    m_product = config.Type;
                                }
                                else
                                {
                                    Log2.DebugFormat5("Config file doesn't exist: {0}", configPath);
                                }
                            }
                            catch (Exception exp)
                            {
                                Log2.Error2("Error on reading config file", exp);
                            }
                        }
                    }
                }

                return m_product;
            }
            set
            {
                m_product = value;
            }
        }

        /// <summary>
        /// Type
        /// </summary>
        public string Type { get; set; }
    }
}
