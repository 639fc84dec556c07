/*
 * Login and password from LoginPassword, plus the instance Name that GeneralOptions matches
 * case-insensitively.
 */
using System.Xml.Serialization;

namespace TorbeRo.Backup.Engine.Options
{
    [System.Reflection.Obfuscation]
    [System.Serializable]
    public class InstanceSettings: LoginPassword
    {
        public string Name { get; set; }
    }
}
