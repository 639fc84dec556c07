/*
 * Tags a command class with a non-blank group and name, and Extract reads that tag back from a
 * type at run time. Command's Group and Name, and the result XML each command returns, depend on
 * every command class carrying exactly one.
 */
using System;
using System.Linq;

namespace Cyleno.Backup.Notifier
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    internal class CommandAttribute : Attribute
    {
        public string Group { get; private set; }

        public string Name { get; private set; }

        public CommandAttribute(string group, string name)
        {
            if (string.IsNullOrWhiteSpace(group))
            {
                throw new ArgumentNullException(@"group");
            }

            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException(@"name");
            }

            Group = group;
            Name = name;
        }

        public static CommandAttribute Extract(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(@"type");
            }

            // Inherited attributes count because of the true flag; a type without the attribute
            // makes First throw InvalidOperationException.
            return type.GetCustomAttributes(typeof(CommandAttribute), true).OfType<CommandAttribute>().First();
        }
    }
}
