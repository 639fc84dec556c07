/*
 * Holds one proxy setup, which is stored as XML with the engine settings and applied to this
 * process's web requests. The password is kept in two linked forms: Password in plain text, which
 * is never serialized, and PasswordEncrypted, which is written as the Password element. Each form
 * is worked out lazily from the other through StringEncryptor, and setting either one clears the
 * other. Save, Run, Restore, Refresh and StartBypassListUpdating all end in Init, which sets
 * WebRequest.DefaultWebProxy.
 */
using System.Xml.Serialization;
using AppConfiguration = TorbeRo.Backup.Engine.EngineSettings;
using ProxySettings = TorbeRo.Backup.Engine.Utils.Options.Proxer;

namespace TorbeRo.Backup.Engine.Utils.Options
{
    /// <summary>
    /// Represents settings for one proxy server.
    /// </summary>
    [System.Serializable]
    [XmlType("Proxer")]
    public class Proxer 
    {
        /// <summary>
        /// A null m_password or m_passwordEncrypted marks that form as not yet worked out.
        /// </summary>
        private string m_address = string.Empty;
        private int m_port = 80;
        private string m_user = string.Empty;
        private string m_domen = string.Empty;

        private bool m_useProxy = false;
        private bool m_useDefault;
        private bool m_useAuthentication = false;
        private string m_password;
        private string m_passwordEncrypted;

        public bool UseProxy
        {
            get { return m_useProxy; }
            set { m_useProxy = value; }
        }

        public bool UseDefault
        {
            get { return m_useDefault; }
            set { m_useDefault = value; }
        }

        public string Address
        {
            get { return m_address; }
            set { m_address = value; }
        }

        public int Port
        {
            get { return m_port; }
            set { m_port = value; }
        }

        public bool UseAuthentication
        {
            get { return m_useAuthentication; }
            set { m_useAuthentication = value; }
        }

        public string User
        {
            get { return m_user; }
            set { m_user = value; }
        }

        [XmlIgnore]
        public string Password
        {
            get
            {
                // The first read decrypts and caches the password; a value that cannot be
                // decrypted, or a null encrypted value, becomes an empty string until a setter
                // runs again.
                if (m_password == null)
                {
                    try
                    {
                        m_password = StringEncryptor.Decrypt(m_passwordEncrypted);
                    }
                    catch
                    {
                        m_password = string.Empty;
                    }
                }
                return m_password;
            }
            set 
            { 
                // Clearing the encrypted copy makes PasswordEncrypted re-encrypt the new value
                // when it is next read, for example during serialization.
                m_password = value;
                m_passwordEncrypted = null;
            }
        }

        [XmlElement("Password")]
        public string PasswordEncrypted
        {
            get
            {
                // An empty plain password is never encrypted, so it is written out as no Password
                // element.
                if (m_passwordEncrypted == null && !string.IsNullOrEmpty(m_password))
                {
                    m_passwordEncrypted = StringEncryptor.Encrypt(m_password);
                }
                return m_passwordEncrypted;
            }
            set
            {
                // Deserialization sets the value through here, and clearing the plain copy makes
                // the next Password read decrypt the loaded value.
                m_passwordEncrypted = value;
                m_password = null;
            }
        }

        public string Domain
        {
            get { return m_domen; }
            set { m_domen = value; }
        }

        public void CopyFrom(Proxer src)
        {
            UseProxy = src.UseProxy;
            UseDefault = src.UseDefault;
            Address = src.Address;
            Port = src.Port;
            UseAuthentication = src.UseAuthentication;
            Domain = src.Domain;
            User = src.User;
            // The password is copied in plain form, so it is decrypted from the source and
            // encrypted again here when next serialized.
            Password = src.Password;
        }

        public void ApplySystemProxy()
        {
            // Writes this proxy into the engine configuration's own Proxer and saves it, but does
            // not call Init, so the running process keeps its current proxy.
            ProxySettings ProxyConfiguration = AppConfiguration.GetConfiguration().Engine.Proxy;
            ProxyConfiguration.UseProxy = UseProxy;
            ProxyConfiguration.UseDefault = UseDefault;
            ProxyConfiguration.Address = Address;
            ProxyConfiguration.Port = Port;
            ProxyConfiguration.UseAuthentication = UseAuthentication;
            ProxyConfiguration.User = User;
            ProxyConfiguration.Domain = Domain;
            ProxyConfiguration.Password = Password;
            ProxyConfiguration.Save();
        }

        /// <summary>
        /// Stores the proxy with the engine settings and applies it to this process.
        /// </summary>
        public void Save()
        {
            EngineSettings.Save();
            Init();
        }

        /// <summary>
        /// Applies the proxy to the web requests of this process: none, the system's proxy, or the
        /// given address with its credentials.
        /// </summary>
        public void Init()
        {
            if (!UseProxy)
            {
                // With no proxy, requests connect directly, and UseDefault and the address fields
                // are ignored.
                System.Net.WebRequest.DefaultWebProxy = null;
                return;
            }
            if (UseDefault)
            {
                // The system proxy is used with the current user's credentials, and this object's
                // address, port and credentials are ignored.
                System.Net.IWebProxy systemProxy = System.Net.WebRequest.GetSystemWebProxy();
                systemProxy.Credentials = System.Net.CredentialCache.DefaultCredentials;
                System.Net.WebRequest.DefaultWebProxy = systemProxy;
                return;
            }
            var proxy = new System.Net.WebProxy(Address, Port);
            if (UseAuthentication)
                proxy.Credentials = new System.Net.NetworkCredential(User, Password, Domain);
            System.Net.WebRequest.DefaultWebProxy = proxy;
        }

        /// <summary>Applies the proxy (the command line's start).</summary>
        public void Run()
        {
            Init();
        }

        /// <summary>Applies the proxy as the engine settings store it.</summary>
        public void Restore()
        {
            Init();
        }

        /// <summary>Takes the proxy of the engine settings as they are on disk now and applies it.</summary>
        public void Refresh()
        {
            // The settings are reloaded from disk first, so values saved since the last load
            // replace the ones held here before they are applied.
            EngineSettings.Load();
            CopyFrom(EngineSettings.Instance.Proxer);
            Init();
        }

        /// <summary>Applies the proxy for a long-running process (the scheduler).</summary>
        public void StartBypassListUpdating()
        {
            Init();
        }
    }
}
