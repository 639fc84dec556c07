/*
 * Base for command classes: Group and Name are read from the CommandAttribute on the runtime type,
 * and ToString joins them as "Group: Name".
 */
namespace Cyleno.Backup.Notifier
{
    internal class Command
    {
        public string Group
        {
            get { return CommandAttribute.Extract(GetType()).Group; }
        }

        public string Name
        {
            get { return CommandAttribute.Extract(GetType()).Name; }
        }

        public override string ToString()
        {
            return string.Format(@"{0}: {1}", Group, Name);
        }
    }
}
