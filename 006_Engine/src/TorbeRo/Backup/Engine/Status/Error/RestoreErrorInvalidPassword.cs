/*
 * RestoreError subtype that adds no data, so its type alone marks this restore failure; both
 * constructors defer to RestoreError.
 */
using System.Reflection;
using System.Runtime.Serialization;

namespace TorbeRo.Backup.Engine.Status.Error
{
    [DataContract]
    [Obfuscation]
    public class RestoreErrorInvalidPassword : RestoreError
    {
        public RestoreErrorInvalidPassword()
        {
        }

        public RestoreErrorInvalidPassword(string _message)
            : base(_message)
        {
        }
    }
}
