/*
 * Builds HTML e-mail reports about backup runs and sends them over SMTP. Each Send…Report method
 * writes an XML document into a StringWriter: WriteHeader comes first, with the root element and
 * the shared run, licence and plan fields set on the instance. The method then writes its own
 * section, and WriteFooter closes the document. The text then goes to TransformXml, which applies
 * an XSLT resource with a shared part spliced in by EmbedCommonTemplate. BuildSubject fills
 * placeholders in MessageTemplate, and SendMail delivers the result with the global notification
 * settings, so the instance properties must be set before any Send call.
 */
using System;
using System.Collections.Generic;
using Obfuscated.Strings;

/// <summary>
/// Holds the values of one notification as settable properties. ResultLabel and MessageTemplate
/// must be non-null before a report is sent, because WriteHeader calls ToUpper and ToLower on the
/// first and BuildSubject calls Replace on the second.
/// </summary>
public class NotificationReporter
{
    public string CompanyName { get; set; }
    public string ComputerName { get; set; }
    public string OperatorName { get; set; }
    public string ProductVersion { get; set; }
    public string ReportTitle { get; set; }
    public string LicenseType { get; set; }
    public string ContactName { get; set; }
    /// <summary>
    /// Each group triple is written as a nested element only when its name is non-empty; host and
    /// path inside it are then left out if they are empty.
    /// </summary>
    public string SqlGroupName { get; set; }
    public string SqlGroupHost { get; set; }
    public string SqlGroupPath { get; set; }
    public string ServerGroupName { get; set; }
    public string ServerGroupHost { get; set; }
    public string ServerGroupPath { get; set; }
    /// <summary>
    /// The error pair is written only when ErrorDetails is non-empty, so an ErrorSource set on its
    /// own never reaches the XML.
    /// </summary>
    public string ErrorDetails { get; set; }
    public string ErrorSource { get; set; }
    public string ResultLabel { get; set; }
    public string BackupSummary { get; set; }
    /// <summary>
    /// Chooses the result text that BuildSubject puts into the subject, and is written into the
    /// header as "True" or "False".
    /// </summary>
    public bool Succeeded { get; set; }
    public string MessageTemplate { get; set; }
    /// <summary>
    /// Picks which of two fixed strings the header writes for the trial element.
    /// </summary>
    public bool TrialMode { get; set; }

    // The plan run's notification (the worker's BuildNotification) under its own names: the
    // message, plan, build number, result and subject are the fields above of the same meaning.
    public string Alias { get { return ErrorDetails; } set { ErrorDetails = value; } }
    public string PlanName { get { return ReportTitle; } set { ReportTitle = value; } }
    public string BuildNumber { get { return ProductVersion; } set { ProductVersion = value; } }
    public bool BackupStatus { get { return Succeeded; } set { Succeeded = value; } }
    public string PlanSubject { get { return MessageTemplate; } set { MessageTemplate = value; } }
    public string BucketName { get; set; }
    public string Duration { get; set; }
    public string ProductAlias { get; set; }
    public string PreBackupCommand { get; set; }
    public string PreBackupCommandResult { get; set; }
    public string PreBackupCommandError { get; set; }
    public string PostBackupCommand { get; set; }
    public string PostBackupCommandResult { get; set; }
    public string PostBackupCommandError { get; set; }
    public string CostEstimatesMessage { get; set; }
    public string CostEstimatesError { get; set; }
    public string ProductPurchaseID { get; set; }
    public string RunOn { get; set; }
    /// <summary>
    /// Always written, because a bool turned into a string is never empty and so survives the
    /// skip-empty check.
    /// </summary>
    public bool IsFailure { get; set; }

    /// <summary>
    /// Sends a fixed test message with the settings passed in rather than EngineSettings.Instance,
    /// unlike the report methods. The subject resource gets the product name as its format
    /// argument, and any SMTP failure reaches the caller through SendMail.
    /// </summary>
    public static void SendTestNotification(TorbeRo.Backup.Engine.GlobalNotificationSettings settings)
    {
        SendMail(string.Format(TorbeRo.Backup.Engine.Properties.Resources.stringSMTPTestMessageSubject, TorbeRo.Backup.Engine.EngineSettings.ProductName), TorbeRo.Backup.Engine.Properties.Resources.stringSMTPTestMessageBody, settings);
    }
    /// <summary>
    /// Builds one HTML MailMessage and sends it synchronously through SmtpClient. Credentials are
    /// attached only when the settings ask for authentication, and SSL follows UseSSL. Every
    /// exception is logged and rethrown, so the report methods, which call this last, pass the
    /// failure on to their callers.
    /// </summary>
    public static void SendMail(string subject, string body, TorbeRo.Backup.Engine.GlobalNotificationSettings settings)
    {
        try
        {
            Log2.WarnFormat2(StringTable.OO(), new object[0]);
            System.Net.Mail.MailMessage message = new System.Net.Mail.MailMessage();
            // EmailFrom falls back to Email; if Email lists several recipients, the first one
            // becomes the sender string.
            message.From = new System.Net.Mail.MailAddress(settings.EmailFrom ?? settings.Email.Split(new char[]{',', ';'}, StringSplitOptions.RemoveEmptyEntries)[0].Trim());
            string[] recipients = settings.Email.Split(new char[]{',', ';'});
            foreach (string recipient in recipients)
            {
                if (!string.IsNullOrEmpty(recipient))
                {
                    message.To.Add(recipient);
                }
            }
            message.Subject = subject;
            message.Body = body;
            message.IsBodyHtml = true;
            {
                System.Net.Mail.SmtpClient client = new System.Net.Mail.SmtpClient(settings.Server, settings.Port);
                if (settings.SMTPRequiresAuthentication)
                {
                    client.Credentials = new System.Net.NetworkCredential(settings.SMTPUser, settings.SMTPPassword);
                }
                client.EnableSsl = settings.UseSSL;
                client.Send(message);
            }
        }
        catch (System.Exception ex)
        {
            Log2.Error2(StringTable.Oo(), ex);
            throw;
        }
    }
    /// <summary>
    /// Returns DateTime.MinValue unless the product is unlicensed and licensing is switched off;
    /// only in that case is the stored trial expiry date read.
    /// </summary>
    private static System.DateTime TrialExpiresOn
    {
        get
        {
            if (LicenseManager.IsLicensed || !LicenseManager.IsLicensingOff)
            {
                return System.DateTime.MinValue;
            }
            return TorbeRo.Backup.Engine.LicenseData.Instance.TrialExpiresOnDate;
        }
    }
    /// <summary>
    /// True in exactly the case where TrialExpiresOn returns the stored date, so the two conditions
    /// must be changed together.
    /// </summary>
    private static bool IsTrial
    {
        get
        {
            if (LicenseManager.IsLicensed || !LicenseManager.IsLicensingOff)
            {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Cuts the shared stylesheet resource down to the span that ends just before the last
    /// occurrence of one marker and starts at the first occurrence of another, then puts that span
    /// into template in place of a placeholder. If a marker is missing, IndexOf or LastIndexOf
    /// returns -1 and Substring throws ArgumentOutOfRangeException, which TransformXml catches.
    /// </summary>
    private static string EmbedCommonTemplate(string template)
    {
        string common = TorbeRo.Backup.Engine.Properties.Resources.backup_notification_common;
        common = common.Substring(0, common.LastIndexOf(StringTable.OP(), System.StringComparison.Ordinal));
        common = common.Substring(common.IndexOf(StringTable.Op(), System.StringComparison.Ordinal));
        common = template.Replace(StringTable.OQ(), common);
        return common;
    }
    /// <summary>
    /// Sends the file-backup report: header, title and counts, three sizes formatted by
    /// BackupConvert, then the optional parts. If building the XML throws, the error is logged and
    /// xml keeps its starting value, which is still transformed and mailed. Exceptions from
    /// SendMail are not caught here.
    /// </summary>
    public void SendBackupReport(int count1, int count2, int count3, int count4, long size1, long size2, long size3, int optionalCount, int itemCount, long optionalSize, bool includeDetails, bool detailFlag, string firstDetail, string secondDetail, string thirdDetail, string fourthDetail, string fifthDetail, string title)
    {
        string xml = StringTable.Cr();
        System.IO.StringWriter stringWriter;
        System.Xml.XmlTextWriter writer;
        try
        {
            stringWriter = new System.IO.StringWriter();
            writer = new System.Xml.XmlTextWriter(stringWriter);
            this.WriteHeader(writer);
            WriteElement(writer, StringTable.Oq(), title, true);
            WriteElement(writer, StringTable.OR(), itemCount.ToString(), true);
            WriteElement(writer, StringTable.Or(), count1.ToString(), false);
            WriteElement(writer, StringTable.OS(), count2.ToString(), false);
            WriteElement(writer, StringTable.Os(), count3.ToString(), false);
            WriteElement(writer, StringTable.OT(), count4.ToString(), false);
            WriteElement(writer, StringTable.Ot(), BackupConvert.FormatByteSize(size1), false);
            WriteElement(writer, StringTable.OU(), BackupConvert.FormatByteSize(size2), false);
            WriteElement(writer, StringTable.Ou(), BackupConvert.FormatByteSize(size3), false);
            // A negative optionalSize means "no value": 0 is still written, while -1 is left out.
            if (optionalSize >= 0L)
            {
                WriteElement(writer, StringTable.OV(), BackupConvert.FormatByteSize(optionalSize), false);
            }
            // Zero and negative counts are left out, unlike the size check above, which keeps 0.
            if (optionalCount > 0)
            {
                WriteElement(writer, StringTable.Ov(), optionalCount.ToString(), false);
            }
            // The five detail strings and the flag are written only as a group; skipEmpty is
            // false, so an empty detail still produces its element.
            if (includeDetails)
            {
                WriteElement(writer, StringTable.OW(), secondDetail, false);
                WriteElement(writer, StringTable.Ow(), detailFlag.ToString(), false);
                WriteElement(writer, StringTable.OX(), firstDetail, false);
                WriteElement(writer, StringTable.Ox(), thirdDetail, false);
                WriteElement(writer, StringTable.OY(), fourthDetail, false);
                WriteElement(writer, StringTable.Oy(), fifthDetail, false);
            }
            // The footer must run before stringWriter is read, because it writes the closing tags
            // and flushes the XML writer into it.
            this.WriteFooter(writer);
            xml = stringWriter.ToString();
            stringWriter.Close();
            Log2.DebugFormat4(StringTable.OZ(), recipientEmail, xml);
        }
        catch (System.Exception ex)
        {
            Log2.Error2(StringTable.Oz(), ex);
        }
        // The file-report template is the stylesheet; the shared part is merged in inside
        // TransformXml.
        string body = this.TransformXml(xml, TorbeRo.Backup.Engine.Properties.Resources.backup_notification_files);
        SendMail(BuildSubject(), body, TorbeRo.Backup.Engine.EngineSettings.Instance.NotificationSettings);
    }
    /// <summary>
    /// Compiles the stylesheet from the template with the shared part spliced in, runs it over the
    /// report XML with no parameters, and returns the output after one string replacement. Any
    /// failure, whether a missing marker, malformed XML or a bad stylesheet, is logged and an empty
    /// string is returned. The mail is then still sent, with an empty body.
    /// </summary>
    private string TransformXml(string xml, string template)
    {
        string result = string.Empty;
        try
        {
            System.IO.TextReader xmlReader = new System.IO.StringReader(xml);
            System.IO.TextWriter output = new System.IO.StringWriter();
            System.Xml.Xsl.XslCompiledTransform transform = new System.Xml.Xsl.XslCompiledTransform();
            string stylesheet = EmbedCommonTemplate(template);
            using (System.IO.TextReader stylesheetText = new System.IO.StringReader(stylesheet))
            {
                using (System.Xml.XmlReader stylesheetReader = System.Xml.XmlReader.Create(stylesheetText))
                {
                    transform.Load(stylesheetReader);
                    System.Xml.XPath.XPathDocument document = new System.Xml.XPath.XPathDocument(xmlReader);
                    System.Xml.XPath.XPathNavigator navigator = document.CreateNavigator();
                    System.Xml.Xsl.XsltArgumentList arguments = new System.Xml.Xsl.XsltArgumentList();
                    transform.Transform(navigator, arguments, output);
                    result = output.ToString();
                    result = result.Replace(StringTable.oA(), StringTable.oa());
                }
            }
        }
        catch (System.Exception ex)
        {
            Log2.Error2(StringTable.oB(), ex);
        }
        return result;
    }
    /// <summary>
    /// Opens the document and the root element, which stays open for the caller's section until
    /// WriteFooter closes it, and writes the fields every report shares. Most values use skipEmpty,
    /// so null properties are simply missing from the XML and the stylesheet must cope with their
    /// absence.
    /// </summary>
    private void WriteHeader(System.Xml.XmlTextWriter writer)
    {
        writer.WriteStartDocument();
        writer.WriteStartElement(StringTable.ob());
        // ResultLabel is upper-cased before the comparison, so a null label throws
        // NullReferenceException here.
        if (ResultLabel.ToUpper() == StringTable.oC())
        {
            WriteElement(writer, StringTable.oc(), StringTable.oD(), false);
        }
        string productLabel, productInfo;
        // The checks run in order: a licensed build wins over a custom-code build, and anything
        // else gets the third pair.
        if (ProductFeatures.IsLicensedVersion())
        {
            productLabel = StringTable.od();
            productInfo = StringTable.oE();
        }
        else if (ProductFeatures.IsCustomCodeBuild())
        {
            productLabel = StringTable.oe();
            productInfo = StringTable.oF();
        }
        else
        {
            productLabel = StringTable.of();
            productInfo = StringTable.oG();
        }
        WriteElement(writer, StringTable.og(), productLabel, true);
        WriteElement(writer, StringTable.oH(), productInfo, true);
        WriteElement(writer, StringTable.oh(), TrialMode ? StringTable.oI() : StringTable.Oj(), true);
        WriteElement(writer, StringTable.oi(), alternateMode ? StringTable.oj() : StringTable.oJ(), true);
        WriteElement(writer, StringTable.fJ(), userName, true);
        WriteElement(writer, StringTable.oK(), recipientEmail, true);
        if (!string.IsNullOrEmpty(CompanyName))
        {
            WriteElement(writer, StringTable.gd(), CompanyName, true);
        }
        WriteElement(writer, StringTable.ok(), TorbeRo.Backup.Product.Resources.SupportEmail, true);
        // In a trial, the days left are whole days truncated toward zero: an expiry 2.9 days ahead
        // gives "2", and one half a day past gives "0". If reading or subtracting the expiry
        // throws, the date itself is written under the other element instead.
        if (IsTrial)
        {
            try
            {
                string daysLeft = (TrialExpiresOn - System.DateTime.Now).Days.ToString();
                WriteElement(writer, StringTable.oL(), daysLeft, true);
            }
            catch
            {
                WriteElement(writer, StringTable.ol(), TrialExpiresOn.ToString(), true);
            }
        }
        else
        {
            // Outside a trial, TrialExpiresOn is DateTime.MinValue, so this writes that value as
            // text.
            WriteElement(writer, StringTable.ol(), TrialExpiresOn.ToString(), true);
        }
        WriteElement(writer, StringTable.oM(), ComputerName, true);
        WriteElement(writer, StringTable.om(), OperatorName, true);
        WriteElement(writer, StringTable.oN(), ProductVersion, true);
        WriteElement(writer, StringTable.Gq(), ReportTitle, true);
        WriteElement(writer, StringTable.on(), LicenseType, true);
        WriteElement(writer, StringTable.oO(), ContactName, true);
        // Both groups reuse the same three child element names; only the wrapping element tells
        // them apart.
        if (!string.IsNullOrEmpty(SqlGroupName))
        {
            writer.WriteStartElement(StringTable.oo());
            WriteElement(writer, StringTable.GL(), SqlGroupName, true);
            WriteElement(writer, StringTable.GR(), SqlGroupHost, true);
            WriteElement(writer, StringTable.oP(), SqlGroupPath, true);
            writer.WriteEndElement();
        }
        if (!string.IsNullOrEmpty(ServerGroupName))
        {
            writer.WriteStartElement(StringTable.op());
            WriteElement(writer, StringTable.GL(), ServerGroupName, true);
            WriteElement(writer, StringTable.GR(), ServerGroupHost, true);
            WriteElement(writer, StringTable.oP(), ServerGroupPath, true);
            writer.WriteEndElement();
        }
        if (!string.IsNullOrEmpty(ErrorDetails))
        {
            WriteElement(writer, StringTable.oQ(), ErrorDetails, true);
            WriteElement(writer, StringTable.oq(), ErrorSource, true);
        }
        WriteElement(writer, StringTable.oR(), BackupSummary, true);
        WriteElement(writer, StringTable.@or(), extraInfo, true);
        // Succeeded is written as "True" or "False", and the label below is lower-cased, which
        // again requires a non-null ResultLabel.
        WriteElement(writer, StringTable.oS(), Succeeded.ToString(), true);
        WriteElement(writer, StringTable.os(), ResultLabel.ToLower(), true);
        // The details of the plan run, each element named after its field; empty ones are left out.
        WriteElement(writer, nameof(BucketName), BucketName, true);
        WriteElement(writer, nameof(Duration), Duration, true);
        WriteElement(writer, nameof(RunOn), RunOn, true);
        WriteElement(writer, nameof(ProductAlias), ProductAlias, true);
        WriteElement(writer, nameof(ProductPurchaseID), ProductPurchaseID, true);
        WriteElement(writer, nameof(PreBackupCommand), PreBackupCommand, true);
        WriteElement(writer, nameof(PreBackupCommandResult), PreBackupCommandResult, true);
        WriteElement(writer, nameof(PreBackupCommandError), PreBackupCommandError, true);
        WriteElement(writer, nameof(PostBackupCommand), PostBackupCommand, true);
        WriteElement(writer, nameof(PostBackupCommandResult), PostBackupCommandResult, true);
        WriteElement(writer, nameof(PostBackupCommandError), PostBackupCommandError, true);
        WriteElement(writer, nameof(CostEstimatesMessage), CostEstimatesMessage, true);
        WriteElement(writer, nameof(CostEstimatesError), CostEstimatesError, true);
        WriteElement(writer, nameof(IsFailure), IsFailure.ToString(), true);
    }
    /// <summary>
    /// Closes the root element opened by WriteHeader and the document, then flushes and closes the
    /// XmlTextWriter. The StringWriter's accumulated text is still read afterwards through
    /// ToString.
    /// </summary>
    private void WriteFooter(System.Xml.XmlTextWriter writer)
    {
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
        writer.Close();
    }
    /// <summary>
    /// Replaces three placeholders in MessageTemplate: the local machine name from Environment, the
    /// ComputerName property and a result text. Succeeded picks the completed text, and false picks
    /// the with-warnings text. A null ComputerName removes its placeholder, since string.Replace
    /// treats a null replacement as empty.
    /// </summary>
    private string BuildSubject()
    {
        string subject = MessageTemplate;
        subject = subject.Replace(StringTable.oT(), System.Environment.MachineName);
        subject = subject.Replace(StringTable.ot(), ComputerName);
        string result = Succeeded ? TorbeRo.Backup.Engine.Properties.Resources.stringSMTPMessageResultCompleted : TorbeRo.Backup.Engine.Properties.Resources.stringSMTPMessageResultWithWarnings;
        subject = subject.Replace(StringTable.oU(), result);
        return subject;
    }
    /// <summary>
    /// Sends the SQL report. After the header it opens a section element with the summary texts and
    /// counts, then a list element with one item per database, and closes both before the footer
    /// closes the root. Unlike SendBackupReport, the transform runs inside the try, so a failure
    /// there leaves body empty and the mail still goes out.
    /// </summary>
    public void SendSqlReport(string firstText, string secondText, int firstCount, int secondCount, int thirdCount, System.Collections.Generic.List<SqlDatabaseResult> results)
    {
        string xml = StringTable.Cr();
        try
        {
            Log2.DebugFormat4(StringTable.OZ(), recipientEmail, xml);
        }
        catch (System.Exception ex)
        {
            Log2.Error2(StringTable.Oz(), ex);
        }
        string body = string.Empty;
        try
        {
            System.IO.StringWriter stringWriter = new System.IO.StringWriter();
            System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(stringWriter);
            this.WriteHeader(writer);
            writer.WriteStartElement(StringTable.ou());
            WriteElement(writer, StringTable.oV(), firstText, false);
            WriteElement(writer, StringTable.ov(), secondText, false);
            WriteElement(writer, StringTable.oW(), firstCount.ToString(), false);
            WriteElement(writer, StringTable.ow(), secondCount.ToString(), false);
            WriteElement(writer, StringTable.oX(), thirdCount.ToString(), false);
            writer.WriteStartElement(StringTable.ox());
            // A null results list throws inside the try and is logged, leaving body empty; an
            // empty list gives a list element with no items.
            foreach (SqlDatabaseResult result in results)
            {
                writer.WriteStartElement(StringTable.fa());
                WriteElement(writer, StringTable.fJ(), result.DatabaseName, false);
                WriteElement(writer, StringTable.fc(), BackupConvert.FormatByteSize(result.DataSize), false);
                WriteElement(writer, StringTable.oY(), result.BackupKind.ToString(), false);
                WriteElement(writer, StringTable.fJ(), result.DatabaseName, false);
                // The status is "True" only for FileSystemEvent.Changed, the same value that
                // ToSqlBackupInfo maps to Successful.
                WriteElement(writer, StringTable.oS(), (result.ResultStatus == FileSystemEvent.Changed).ToString(), false);
                WriteElement(writer, StringTable.gd(), result.ResultMessage, false);
                writer.WriteEndElement();
            }
            // These two end calls close the list and then the section; WriteFooter closes the
            // root.
            writer.WriteEndElement();
            writer.WriteEndElement();
            this.WriteFooter(writer);
            xml = stringWriter.ToString();
            stringWriter.Close();
            body = this.TransformXml(xml, TorbeRo.Backup.Engine.Properties.Resources.backup_notification_sql);
        }
        catch (System.Exception ex)
        {
            Log2.Error2(StringTable.oB(), ex);
        }
        SendMail(BuildSubject(), body, TorbeRo.Backup.Engine.EngineSettings.Instance.NotificationSettings);
    }
    /// <summary>
    /// Writes name as an element whose text is wrapped in CDATA, so markup characters in messages
    /// reach the stylesheet as literal text. A value containing "]]&gt;" makes
    /// XmlTextWriter.WriteCData throw ArgumentException. With skipEmpty true, a null or empty value
    /// writes nothing; false forces the element even when empty.
    /// </summary>
    private static void WriteElement(System.Xml.XmlTextWriter writer, string name, string value, bool skipEmpty = true)
    {
        if (skipEmpty && string.IsNullOrEmpty(value))
        {
            return;
        }
        writer.WriteStartElement(name);
        writer.WriteCData(value);
        writer.WriteEndElement();
    }
    /// <summary>
    /// Sends the system-image report. The elements go directly under the root, with no section
    /// wrapper, and the two sizes are written as raw byte counts rather than through
    /// FormatByteSize. As in SendSqlReport, transform errors are caught and leave body empty.
    /// </summary>
    public void SendSystemImageReport(string target, TorbeRo.Backup.Engine.WindowsServer.SystemImageBackupKinds kind, long dataSize, long compressedSize, bool firstFlag, bool secondFlag, int count)
    {
        string xml = StringTable.Cr();
        string body = string.Empty;
        try
        {
            System.IO.StringWriter stringWriter = new System.IO.StringWriter();
            System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(stringWriter);
            this.WriteHeader(writer);
            // BareMetal picks one label, and every other kind gets the second.
            WriteElement(writer, StringTable.Bv(), kind == TorbeRo.Backup.Engine.WindowsServer.SystemImageBackupKinds.BareMetal ? StringTable.oZ() : StringTable.oy(), false);
            WriteElement(writer, StringTable.oz(), target, false);
            WriteElement(writer, StringTable.PA(), dataSize.ToString(), false);
            WriteElement(writer, StringTable.Pa(), compressedSize.ToString(), false);
            WriteElement(writer, StringTable.PB(), firstFlag.ToString(), false);
            WriteElement(writer, StringTable.Pb(), secondFlag.ToString(), false);
            WriteElement(writer, StringTable.PC(), count.ToString(), false);
            this.WriteFooter(writer);
            xml = stringWriter.ToString();
            stringWriter.Close();
            body = this.TransformXml(xml, TorbeRo.Backup.Engine.Properties.Resources.backup_notification_system);
        }
        catch (System.Exception ex)
        {
            Log2.Error2(StringTable.oB(), ex);
        }
        SendMail(BuildSubject(), body, TorbeRo.Backup.Engine.EngineSettings.Instance.NotificationSettings);
    }
    /// <summary>
    /// Has the same layout as the SQL report, but each database also carries a formatted compressed
    /// size, and its status is "True" only for ActionCommandResult.Successful. The transform runs
    /// after the try, so if building fails the starting xml is transformed and mailed, as in
    /// SendBackupReport.
    /// </summary>
    public void SendExchangeReport(string firstText, string secondText, int firstCount, int secondCount, int thirdCount, System.Collections.Generic.IEnumerable<TorbeRo.Backup.Engine.WebService.ExchangeDatabaseBackupInfo> databases)
    {
        string xml = StringTable.Cr();
        try
        {
            System.IO.StringWriter stringWriter = new System.IO.StringWriter();
            System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(stringWriter);
            this.WriteHeader(writer);
            writer.WriteStartElement(StringTable.JT());
            WriteElement(writer, StringTable.oV(), firstText, false);
            WriteElement(writer, StringTable.ov(), secondText, false);
            WriteElement(writer, StringTable.oW(), firstCount.ToString(), false);
            WriteElement(writer, StringTable.ow(), secondCount.ToString(), false);
            WriteElement(writer, StringTable.oX(), thirdCount.ToString(), false);
            writer.WriteStartElement(StringTable.ox());
            foreach (TorbeRo.Backup.Engine.WebService.ExchangeDatabaseBackupInfo database in databases)
            {
                writer.WriteStartElement(StringTable.fa());
                WriteElement(writer, StringTable.fJ(), database.DatabaseName, false);
                WriteElement(writer, StringTable.fc(), BackupConvert.FormatByteSize(database.Size), false);
                WriteElement(writer, StringTable.Pa(), BackupConvert.FormatByteSize(database.CompressedSize), false);
                WriteElement(writer, StringTable.oS(), (database.Result == TorbeRo.Backup.Engine.WebService.ActionCommandResult.Successful).ToString(), false);
                WriteElement(writer, StringTable.gd(), database.Message, false);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
            this.WriteFooter(writer);
            xml = stringWriter.ToString();
            stringWriter.Close();
        }
        catch (System.Exception ex)
        {
            Log2.Error2(StringTable.Pc(), ex);
        }
        {
            string body = this.TransformXml(xml, TorbeRo.Backup.Engine.Properties.Resources.backup_notification_exchange);
            SendMail(BuildSubject(), body, TorbeRo.Backup.Engine.EngineSettings.Instance.NotificationSettings);
        }
    }
    /// <summary>
    /// Has the same shape as SendExchangeReport with its own element names. The two summary texts
    /// use skipEmpty, so empty ones are omitted, while the counts are always written. A null
    /// machines array throws in the loop and is logged, and the starting xml is then transformed.
    /// </summary>
    public void SendVMwareReport(string firstText, string secondText, int firstCount, int secondCount, int thirdCount, TorbeRo.Backup.Engine.WebService.VMWareVMBackupInfo[] machines)
    {
        string body = StringTable.Cr();
        string xml = StringTable.Cr();
        try
        {
            System.IO.StringWriter stringWriter = new System.IO.StringWriter();
            System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(stringWriter);
            this.WriteHeader(writer);
            writer.WriteStartElement(StringTable.PD());
            WriteElement(writer, StringTable.Pd(), firstText, true);
            WriteElement(writer, StringTable.PE(), secondText, true);
            WriteElement(writer, StringTable.Pe(), firstCount.ToString(), false);
            WriteElement(writer, StringTable.PF(), secondCount.ToString(), false);
            WriteElement(writer, StringTable.Pf(), thirdCount.ToString(), false);
            writer.WriteStartElement(StringTable.PG());
            foreach (TorbeRo.Backup.Engine.WebService.VMWareVMBackupInfo machine in machines)
            {
                writer.WriteStartElement(StringTable.Pg());
                WriteElement(writer, StringTable.fJ(), machine.MachineName, false);
                WriteElement(writer, StringTable.fc(), BackupConvert.FormatByteSize(machine.Size), false);
                WriteElement(writer, StringTable.oS(), (machine.Result == TorbeRo.Backup.Engine.WebService.ActionCommandResult.Successful).ToString(), false);
                WriteElement(writer, StringTable.gd(), machine.Message, false);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
            this.WriteFooter(writer);
            xml = stringWriter.ToString();
            stringWriter.Close();
        }
        catch (System.Exception ex)
        {
            Log2.Error2(StringTable.Pc(), ex);
        }
        body = this.TransformXml(xml, TorbeRo.Backup.Engine.Properties.Resources.backup_notification_vmware);
        SendMail(BuildSubject(), body, TorbeRo.Backup.Engine.EngineSettings.Instance.NotificationSettings);
    }
    public NotificationReporter()
    {
    }
    private static bool alternateMode = false;
    private static string extraInfo = string.Empty;
    /// <summary>
    /// Static initializers read the notification settings once, when the type is first used, so
    /// later changes to the engine settings are not seen by userName and recipientEmail.
    /// </summary>
    private static string userName = TorbeRo.Backup.Engine.EngineSettings.Instance.NotificationSettings.UserName;
    private static string recipientEmail = TorbeRo.Backup.Engine.EngineSettings.Instance.NotificationSettings.Email;

    /// <summary>
    /// The methods below are other names for the Send methods and each one sends the mail at once,
    /// including the Set… and Fill… ones. The A overloads differ only in their parameter lists.
    /// </summary>
    public static void A(TorbeRo.Backup.Engine.GlobalNotificationSettings settings) => SendTestNotification(settings);
    public void CreateBackupNotification(int count1, int count2, int count3, int count4, long size1, long size2, long size3, int optionalCount, int itemCount, long optionalSize, bool includeDetails, bool detailFlag, string firstDetail, string secondDetail, string thirdDetail, string fourthDetail, string fifthDetail, string title) { SendBackupReport(count1, count2, count3, count4, size1, size2, size3, optionalCount, itemCount, optionalSize, includeDetails, detailFlag, firstDetail, secondDetail, thirdDetail, fourthDetail, fifthDetail, title); }
    public void SendComplexNotification(string firstText, string secondText, int firstCount, int secondCount, int thirdCount, System.Collections.Generic.List<SqlDatabaseResult> results) { SendSqlReport(firstText, secondText, firstCount, secondCount, thirdCount, results); }
    public void SetSqlDetails(string firstText, string secondText, int firstCount, int secondCount, int thirdCount, System.Collections.Generic.List<SqlDatabaseResult> results) { SendSqlReport(firstText, secondText, firstCount, secondCount, thirdCount, results); }
    public void SetNotificationParams(string firstText, string secondText, int firstCount, int secondCount, int thirdCount, System.Collections.Generic.IEnumerable<TorbeRo.Backup.Engine.WebService.ExchangeDatabaseBackupInfo> databases) { SendExchangeReport(firstText, secondText, firstCount, secondCount, thirdCount, databases); }
    public void A(string firstText, string secondText, int firstCount, int secondCount, int thirdCount, TorbeRo.Backup.Engine.WebService.VMWareVMBackupInfo[] machines) { SendVMwareReport(firstText, secondText, firstCount, secondCount, thirdCount, machines); }
    public void FillImageBackupDetails(string target, TorbeRo.Backup.Engine.WindowsServer.SystemImageBackupKinds kind, long dataSize, long compressedSize, bool firstFlag, bool secondFlag, int count) { SendSystemImageReport(target, kind, dataSize, compressedSize, firstFlag, secondFlag, count); }
    public void A(int count1, int count2, int count3, int count4, long size1, long size2, long size3, int optionalCount, int itemCount, long optionalSize, bool includeDetails, bool detailFlag, string firstDetail, string secondDetail, string thirdDetail, string fourthDetail, string fifthDetail, string title) { SendBackupReport(count1, count2, count3, count4, size1, size2, size3, optionalCount, itemCount, optionalSize, includeDetails, detailFlag, firstDetail, secondDetail, thirdDetail, fourthDetail, fifthDetail, title); }
}
