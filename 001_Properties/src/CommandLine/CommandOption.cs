using System;
using System.Collections.Generic;

/// <summary>
/// One option of a command line: a name with its aliases, a description for the help, and either
/// values (the arguments that follow it) or nothing (a flag). A word matches when it equals the
/// name or an alias, ignoring case and any leading '-' or '/'.
/// </summary>
public class CommandOption
{
    private readonly string name;
    private readonly string description;
    private readonly string defaultValue;
    private readonly bool isFlag;
    private readonly List<string> aliases = new List<string>();
    private readonly List<string> values = new List<string>();
    private bool found;

    public CommandOption(string name, string description)
    {
        this.name = name;
        this.description = description;
    }

    /// <summary>An option whose help shows a default value; Value() gives it while the option is absent.</summary>
    public CommandOption(string name, string description, string defaultValue)
        : this(name, description)
    {
        this.defaultValue = defaultValue;
    }

    /// <summary>A flag when isFlag is true: it takes no value.</summary>
    public CommandOption(string name, string description, bool isFlag)
        : this(name, description)
    {
        this.isFlag = isFlag;
    }

    public List<string> Aliases()
    {
        return aliases;
    }

    public string Name()
    {
        return name;
    }

    public string Description()
    {
        return description;
    }

    public string DefaultValue()
    {
        return defaultValue;
    }

    public bool IsFlag()
    {
        return isFlag;
    }

    public bool IsParameter(string word)
    {
        if (String.IsNullOrEmpty(word))
        {
            return false;
        }
        if (Matches(word, name))
        {
            return true;
        }
        foreach (string alias in aliases)
        {
            if (Matches(word, alias))
            {
                return true;
            }
        }
        return false;
    }

    private static bool Matches(string word, string candidate)
    {
        if (String.IsNullOrEmpty(candidate))
        {
            return false;
        }
        return String.Compare(word, candidate, StringComparison.OrdinalIgnoreCase) == 0 ||
               String.Compare(word.TrimStart('-', '/'), candidate.TrimStart('-', '/'), StringComparison.OrdinalIgnoreCase) == 0;
    }

    public bool IsFound()
    {
        return found;
    }

    /// <summary>The first value given, or the default while the option is absent.</summary>
    public string Value()
    {
        return values.Count > 0 ? values[0] : defaultValue;
    }

    public List<string> Values()
    {
        return values;
    }

    public bool ValueIsOneOf(string[] candidates)
    {
        string value = Value();
        foreach (string candidate in candidates)
        {
            if (String.Compare(value, candidate, StringComparison.OrdinalIgnoreCase) == 0)
            {
                return true;
            }
        }
        return false;
    }

    internal void SetFound()
    {
        found = true;
    }

    internal void AddValue(string value)
    {
        values.Add(value);
    }

    internal void Reset()
    {
        found = false;
        values.Clear();
    }
}
