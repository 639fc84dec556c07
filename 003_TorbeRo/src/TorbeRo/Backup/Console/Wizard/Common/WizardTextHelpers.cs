using System;
using System.Drawing;
using System.Windows.Forms;

// Small text helpers the wizard steps call: the separators and
// paddings of the step summaries, the shortening of a path to the width of a label, and the
// Glacier retrieval cost shown on the smart-restore step.

/// <summary>Line and indent strings for the texts the steps build.</summary>
public static class Consts
{
    public static readonly string RN = Environment.NewLine;
    public const string TAB = "\t";
}

/// <summary>Constants of the console's steps.</summary>
public static class Constants
{
    /// <summary>Indent of one line of a step's summary under its heading.</summary>
    public const string SummaryPadding = "\t";

    /// <summary>Separator of the folders of a file-system path.</summary>
    public const string PathSeparator = "\\";

    /// <summary>A list of e-mail addresses is kept with this separator.</summary>
    public const string EmailSeparator = ",";

    /// <summary>The separator as people type it, with a space, normalised to EmailSeparator.</summary>
    public const string EmailSeparatorStr = ", ";

    /// <summary>Markers of the control the security-gateway options page focuses when invalid (hidden strings: own names).</summary>
    public const string strActionFocusCBPassword = "strActionFocusCBPassword";
    public const string strActionFocusEmail = "strActionFocusEmail";
    public const string strActionFocusBackupPrefix = "strActionFocusBackupPrefix";

    /// <summary>Log message of a failed security-gateway request (hidden string: its own name).</summary>
    public const string strBRABEVIO_Exception = "strBRABEVIO_Exception";

    /// <summary>Names of controls that options pages keep as their "focus on invalid" marker; each is its own name.</summary>
    public static class UIControlNamesNotTranslatable
    {
        public const string txtDisplayName = "txtDisplayName";
        public const string selectBucketAndPath = "selectBucketAndPath";
    }

    /// <summary>Provider web pages that options pages open (hidden strings): each returns its own name.</summary>
    public static class Product
    {
        public static string GoogleOptions_URL { get { return "GoogleOptions_URL"; } }
        public static string HostEuropeOptions_URL { get { return "HostEuropeOptions_URL"; } }
        public static string MezeoOptions_URL { get { return "MezeoOptions_URL"; } }
    }
}

/// <summary>How PathFormatter.FormatString shortens a text that is wider than its control.</summary>
public enum StatusKind
{
    /// <summary>Keeps the start and the end of a path and puts the ellipsis in its middle.</summary>
    Value3 = 3
}

/// <summary>Measures and shortens texts for the width of a control.</summary>
public static class PathFormatter
{
    public static int MeasureDisplayStringWidth(string text, Control control)
    {
        return TextRenderer.MeasureText(text ?? string.Empty, control.Font).Width;
    }

    public static string FormatString(string text, Control control, StatusKind kind)
    {
        string copy = string.Copy(text ?? string.Empty);
        TextFormatFlags flags = TextFormatFlags.ModifyString | TextFormatFlags.SingleLine;
        flags |= kind == StatusKind.Value3 ? TextFormatFlags.PathEllipsis : TextFormatFlags.EndEllipsis;
        TextRenderer.MeasureText(copy, control.Font, new Size(control.Width, control.Height), flags);
        int end = copy.IndexOf('\0');
        return end >= 0 ? copy.Substring(0, end) : copy;
    }
}

/// <summary>Glacier's monthly retrieval fee for a peak hourly retrieval rate.</summary>
public static class GlacierCostCalculator
{
    /// <summary>Price of one GB of the peak hourly rate for each hour of the month (the price of GlacierConnection).</summary>
    private const double PricePerGB = 0.01;
    private const int HoursPerMonth = 720;

    /// <param name="peakMBPerHour">The peak retrieval rate in MB per hour.</param>
    /// <returns>Dollars per month.</returns>
    public static double GetMonthlyRetrievalFee(double peakMBPerHour)
    {
        return Math.Round(peakMBPerHour / 1024.0 * PricePerGB * HoursPerMonth, 2);
    }
}

namespace TorbeRo.Backup.Console.Licensing
{
    /// <summary>Addresses of documents the licence-related steps link to.</summary>
    public static class LicenseInfo
    {
        public const string AWS_IMPORT_EXPORT_DOCUMENTATION_URL = "AWS_IMPORT_EXPORT_DOCUMENTATION_URL";
    }
}
