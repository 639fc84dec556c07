/*
 * Holds the SMTP settings used for notifications and serializes them to XML. UseSMTPServer reads
 * false whenever ProductFeatures.IsEnabledEdition() is false, whatever was stored. The password is
 * serialized only in encrypted form, as the Password element, while SMTPPassword converts through
 * Settings.Decrypt and Settings.Encrypt.
 */
using System;
using System.Xml.Serialization;
using TorbeRo.Client.Options;

namespace TorbeRo.Backup.Engine {
    /// <summary>
    /// Global Notification Settings that holds global SMTP Server connection settings
    /// </summary>
    [Serializable]
    public class GlobalNotificationSettings:ICloneable {

        public GlobalNotificationSettings() {
            UseSMTPServer = false;
            // 25 is the standard SMTP port.
            Port = 25;
        }

        public string Email { get; set; }
        public string UserName { get; set; }

         private bool useSmtpServer;
        public bool UseSMTPServer {
            get {
                // The stored value is left untouched, so it reads true again once the edition is
                // enabled.
                if (!ProductFeatures.IsEnabledEdition()) {
                    return false;
                }
                return useSmtpServer;
            }
            set {
                useSmtpServer = value;
            }
        }

        public string Server { get; set; }
        public int Port { get; set; }
        public string EmailFrom { get; set; }
        public bool UseSSL { get; set; }
        public bool SMTPRequiresAuthentication { get; set; }
        public string SMTPUser { get; set; }

        [XmlIgnore]
        public string SMTPPassword {
            get {
                return Settings.Decrypt(PasswordEncrypted);
            }
            set {
                PasswordEncrypted = Settings.Encrypt(value);
            }
        }

        [XmlElement("Password")]
        public string PasswordEncrypted { get; set; }

        public object Clone() {
            // Copying through the properties means a clone made in a disabled edition stores false
            // for UseSMTPServer, and the password is decrypted and encrypted again rather than
            // copied.
            return new GlobalNotificationSettings() {
                Email = Email, UserName = UserName, UseSMTPServer = UseSMTPServer, Server = Server, Port = Port,
                EmailFrom = EmailFrom, UseSSL = UseSSL, SMTPRequiresAuthentication = SMTPRequiresAuthentication,
                SMTPUser = SMTPUser, SMTPPassword = SMTPPassword
            };
        }
    }
}
