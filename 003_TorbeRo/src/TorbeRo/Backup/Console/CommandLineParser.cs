using System;
using System.Collections.Generic;
using System.Globalization;

namespace TorbeRo.Backup.Console
{
    /// <summary>
    /// Switches of the console's command line (Launcher.Main). Options are registered with AddOption(option),
    /// then Parse(args) reads the arguments: a switch matches an option by name (case-insensitive); an
    /// option that declares value names (GetValueNames()) takes the following argument as its value.
    /// </summary>
    public class CommandLineParser
    {
        private readonly List<CommandOption> options = new List<CommandOption>();
        private readonly List<string> unmatched = new List<string>();
        private string description = string.Empty;

        /// <summary>Sets the text that describes the program's command line.</summary>
        public void SetDescription(string text)
        {
            description = text ?? string.Empty;
        }

        public string Description
        {
            get { return description; }
        }

        /// <summary>Registers an option; only registered options are recognised by Parse(args).</summary>
        public void AddOption(CommandOption option)
        {
            options.Add(option);
        }

        /// <summary>Arguments that matched no option.</summary>
        public List<string> Unmatched
        {
            get { return unmatched; }
        }

        /// <summary>Reads the arguments and marks the options they name.</summary>
        public void Parse(string[] args)
        {
            if (args == null)
                return;
            for (int i = 0; i < args.Length; i++)
            {
                CommandOption option = Find(args[i]);
                if (option == null)
                {
                    unmatched.Add(args[i]);
                    continue;
                }
                option.SetPresent();
                if (option.GetValueNames().Count > 0 && i + 1 < args.Length && Find(args[i + 1]) == null)
                {
                    option.SetValue(args[i + 1]);
                    i++;
                }
            }
        }

        private CommandOption Find(string arg)
        {
            foreach (CommandOption option in options)
            {
                if (string.Equals(option.Name, arg, StringComparison.OrdinalIgnoreCase))
                    return option;
            }
            return null;
        }
    }

    /// <summary>
    /// One switch of the command line: its name, description, the names of the values it takes
    /// (GetValueNames()), whether it was given (IsPresent()), whether a value was given (HasValue()) and
    /// that value as a number (GetNumber()).
    /// </summary>
    public class CommandOption
    {
        private readonly string name;
        private readonly string description;
        private readonly List<string> valueNames = new List<string>();
        private bool present;
        private string value;

        public CommandOption(string name, string description)
        {
            this.name = name;
            this.description = description;
        }

        public string Name
        {
            get { return name; }
        }

        public string Description
        {
            get { return description; }
        }

        /// <summary>The names of the values the option takes.</summary>
        public List<string> GetValueNames()
        {
            return valueNames;
        }

        /// <summary>Whether the option was given.</summary>
        public bool IsPresent()
        {
            return present;
        }

        /// <summary>Whether a value was given with the option.</summary>
        public bool HasValue()
        {
            return value != null;
        }

        /// <summary>The given value as a number (a window handle, a flag); 0 when it is none.</summary>
        public long GetNumber()
        {
            long result;
            if (value != null && long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
                return result;
            return 0;
        }

        public string Value
        {
            get { return value; }
        }

        internal void SetPresent()
        {
            present = true;
        }

        internal void SetValue(string text)
        {
            value = text;
        }
    }
}
