/*
 * Writes backup history entries to a file as separator-delimited text, using the current culture's
 * list separator. WriteCsv emits a header row and then one row per entry from GetFields, whose
 * values pass through the FormatField overloads. Every field, the last one included, is followed
 * by the separator.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Obfuscated.Strings;

public class CsvExporter
{
    /// <summary>
    /// Read once in the static constructor, so culture changes made after the type loads do not
    /// affect it.
    /// </summary>
    private static readonly string ListSeparator;

    static CsvExporter()
    {
        ListSeparator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
    }

    private static string FormatField(DateTime value)
    {
        return value.ToString(StringTable.bC());
    }

    private static string FormatField(int value)
    {
        return value.ToString();
    }

    private static string FormatField(long value)
    {
        return value.ToString();
    }

    /// <summary>
    /// A field holding the separator or the StringTable.bc text is quoted, after that text is
    /// replaced by StringTable.bD. Then every match of the StringTable.bd pattern is replaced by
    /// StringTable.bE. The value must not be null, since Contains is called on it.
    /// </summary>
    private static string FormatField(string value)
    {
        if (value.Contains(ListSeparator) || value.Contains(StringTable.bc()))
        {
            value = "\"" + value.Replace(StringTable.bc(), StringTable.bD()) + "\"";
        }
        if (Regex.IsMatch(value, StringTable.bd()))
        {
            value = string.Join(StringTable.bE(), Regex.Split(value, StringTable.bd()));
        }
        return value;
    }

    public static void WriteCsv(List<BackupHistoryEntry> entries, string path)
    {
        StringBuilder builder = new StringBuilder();
        string[] headers = new string[] { StringTable.be(), StringTable.bF(), StringTable.bf(), StringTable.bG(), StringTable.bg(), StringTable.bH(), StringTable.bh() };
        foreach (string header in headers)
        {
            builder.Append(header).Append(ListSeparator);
        }
        builder.AppendLine();
        foreach (BackupHistoryEntry entry in entries)
        {
            foreach (string field in GetFields(entry))
            {
                builder.Append(field).Append(ListSeparator);
            }
            builder.AppendLine();
        }
        FileHelper.WriteAllText(path, builder.ToString());
    }

    private static IEnumerable<string> GetFields(BackupHistoryEntry entry)
    {
        // The first and last fields bypass FormatField, so they are written without the quoting
        // and replacement above.
        return new string[] { entry.C().ToString(), FormatField(entry.c()), FormatField(entry.D()), FormatField(entry.d()), FormatField(entry.G()), FormatField(entry.F()), entry.b() };
    }
}
