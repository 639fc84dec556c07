using System.Xml.Serialization;

namespace TorbeRo.Backup.Engine.Utils.Options
{
    /// <summary>
    /// Represents settings for one proxy server.
    /// </summary>
    [System.Serializable]
    [XmlType("Proxer")]
    public class Proxer 
    {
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
                m_password = value;
                m_passwordEncrypted = null;
            }
        }

        [XmlElement("Password")]
        public string PasswordEncrypted
        {
            get
            {
                if (m_passwordEncrypted == null && !string.IsNullOrEmpty(m_password))
                {
                    m_passwordEncrypted = StringEncryptor.Encrypt(m_password);
                }
                return m_passwordEncrypted;
            }
            set
            {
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
            Password = src.Password;
        }

        public void ApplySystemProxy()
        {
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
    }
}
