/*
 * Holds a login with a password that is stored and serialized only in encrypted form, under the
 * XML element name "Password". The plain-text Password property encrypts on write and decrypts on
 * read.
 */
namespace TorbeRo.Backup.Engine.Options {

    /// <summary>
    /// Login and encrypted password pair
    /// </summary>
    [System.SerializableAttribute()]
    [System.Reflection.ObfuscationAttribute(Exclude=true)]
    public class LoginPassword {

        /// <remarks/>
        public string Login {
            get;
            set;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Password")]
        public string PasswordEncrypted {
            get;
            set;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string Password {
            get {
                // Decrypts on every read, so the plain text is never kept in a field.
                return TorbeRo.Client.Options.Settings.Decrypt(PasswordEncrypted);
            }
            set {
                PasswordEncrypted = TorbeRo.Client.Options.Settings.Encrypt(value);
            }
        }
    }
}
