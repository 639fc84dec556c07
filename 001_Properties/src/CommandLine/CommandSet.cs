using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// The options of one command (or the command words of the program): parses the arguments into
/// them, counts the errors and builds the help text.
/// </summary>
public class CommandSet
{
    private readonly List<CommandOption> options = new List<CommandOption>();
    private readonly List<HelpNote> notes = new List<HelpNote>();
    private readonly List<string> errors = new List<string>();
    private string usage = String.Empty;
    private bool unknownIsError = true;

    public void SetUsage(string text)
    {
        usage = text;
    }

    public void Add(CommandOption option)
    {
        options.Add(option);
    }

    /// <summary>
    /// Closes the set: with false, words that no option knows are left to the caller instead of
    /// counting as errors (the program's command words, where the caller reports them itself).
    /// </summary>
    public void Add(bool unknownWordsAreErrors)
    {
        unknownIsError = unknownWordsAreErrors;
    }

    public bool Contains(string word)
    {
        return GetParameter(word) != null;
    }

    public CommandOption GetParameter(string word)
    {
        foreach (CommandOption option in options)
        {
            if (option.IsParameter(word))
            {
                return option;
            }
        }
        return null;
    }

    public List<HelpNote> Notes()
    {
        return notes;
    }

    /// <summary>
    /// Each option word takes the words after it as its values, up to the next option word; a
    /// flag takes none. An option without the value it needs, and (unless the set was closed with
    /// Add(false)) a word no option knows, count as errors and are printed.
    /// </summary>
    public void Parse(string[] args)
    {
        errors.Clear();
        foreach (CommandOption option in options)
        {
            option.Reset();
        }

        CommandOption current = null;
        foreach (string arg in args)
        {
            CommandOption option = GetParameter(arg);
            if (option != null)
            {
                CheckValue(current);
                option.SetFound();
                current = option.IsFlag() ? null : option;
                continue;
            }
            if (current != null)
            {
                current.AddValue(arg);
            }
            else if (unknownIsError)
            {
                AddError(String.Format("{0}: {1}", ProductWord(), arg));
            }
        }
        CheckValue(current);
    }

    private void CheckValue(CommandOption option)
    {
        if (option != null && option.Values().Count == 0)
        {
            AddError(String.Format("{0}: {1}", ProductWord(), option.Name()));
        }
    }

    private static string ProductWord()
    {
        return Localization.Messages.InvalidArgument();
    }

    private void AddError(string text)
    {
        errors.Add(text);
        Console.WriteLine(text);
    }

    public int ErrorCount()
    {
        return errors.Count;
    }

    public string GetHelp()
    {
        var text = new StringBuilder();
        if (!String.IsNullOrEmpty(usage))
        {
            text.AppendLine(usage);
            text.AppendLine();
        }
        foreach (CommandOption option in options)
        {
            var words = new List<string>();
            words.Add(option.Name());
            words.AddRange(option.Aliases());
            text.Append("  ").Append(String.Join(", ", words.ToArray()));
            if (!option.IsFlag() && !String.IsNullOrEmpty(option.DefaultValue()))
            {
                text.Append(" [").Append(option.DefaultValue()).Append(']');
            }
            text.AppendLine();
            text.Append("      ").AppendLine(option.Description());
        }
        if (notes.Count > 0)
        {
            text.AppendLine();
            foreach (HelpNote note in notes)
            {
                text.Append("  ").AppendLine(note.Example);
                text.Append("      ").AppendLine(note.Description);
            }
        }
        return text.ToString();
    }
}
