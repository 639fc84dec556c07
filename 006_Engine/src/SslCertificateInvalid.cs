using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

/// <summary>What is wrong with a server's certificate (SSLCertificateActionDialog lists them).</summary>
public enum CertificateIssue
{
    NotTrustedCertificateAuthority,
    ServerAddressesNotMatch,
    NotAvailable
}

/// <summary>The user's answer to an invalid certificate.</summary>
public enum SslCertificateInvalidAction
{
    /// <summary>Refuse the connection (no answer given).</summary>
    Abort,
    /// <summary>Accept this certificate for the rest of the session.</summary>
    DoTry,
    /// <summary>Accept every invalid certificate for the rest of the session.</summary>
    IgnoreError
}

/// <summary>An invalid server certificate, and the action the subscriber chose for it.</summary>
public class SslCertificateInvalidEventArgs : EventArgs
{
    private SslCertificateInvalidAction action = SslCertificateInvalidAction.Abort;

    public SslCertificateInvalidEventArgs(string host, X509Certificate certificate, List<CertificateIssue> issues, SslPolicyErrors errors)
    {
        Host = host;
        Certificate = certificate;
        Issues = issues;
        ExceptionMessage = errors.ToString();
        DebugMessage = certificate != null ? certificate.Subject : string.Empty;
        StackTrace = Environment.StackTrace;
    }

    public string Host { get; private set; }

    public X509Certificate Certificate { get; private set; }

    public List<CertificateIssue> Issues { get; private set; }

    public string ExceptionMessage { get; private set; }

    public string StackTrace { get; private set; }

    public string DebugMessage { get; private set; }

    public SslCertificateInvalidAction GetAction()
    {
        return action;
    }

    public void SetAction(SslCertificateInvalidAction value)
    {
        action = value;
    }
}

/// <summary>
/// The process-wide check of server certificates (ServicePointManager): a valid certificate
/// passes; for an invalid one the subscriber (the console, which asks the user) chooses whether
/// to accept it once for the session (DoTry), to accept every invalid certificate from now on
/// (IgnoreError), or to refuse the connection (no subscriber or no answer).
/// </summary>
public class SslCertificateInvalidSingleton
{
    private static readonly SslCertificateInvalidSingleton instance = new SslCertificateInvalidSingleton();

    private readonly object sync = new object();
    private readonly HashSet<string> acceptedCertificates = new HashSet<string>();
    private bool ignoreAll;
    private EventHandler<SslCertificateInvalidEventArgs> invalid;

    public static SslCertificateInvalidSingleton getInstance()
    {
        return instance;
    }

    public void subscribe(EventHandler<SslCertificateInvalidEventArgs> handler)
    {
        lock (sync)
            invalid += handler;
    }

    public void unsubscribe(EventHandler<SslCertificateInvalidEventArgs> handler)
    {
        lock (sync)
            invalid -= handler;
    }

    /// <summary>Makes this check the one every HTTPS connection of the process uses.</summary>
    public void Install()
    {
        ServicePointManager.ServerCertificateValidationCallback = Validate;
    }

    private bool Validate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
    {
        if (errors == SslPolicyErrors.None)
            return true;

        string hash = certificate != null ? certificate.GetCertHashString() : string.Empty;
        EventHandler<SslCertificateInvalidEventArgs> handler;
        lock (sync)
        {
            if (ignoreAll || acceptedCertificates.Contains(hash))
                return true;
            handler = invalid;
        }
        if (handler == null)
            return false;

        List<CertificateIssue> issues = new List<CertificateIssue>();
        if ((errors & SslPolicyErrors.RemoteCertificateChainErrors) != 0)
            issues.Add(CertificateIssue.NotTrustedCertificateAuthority);
        if ((errors & SslPolicyErrors.RemoteCertificateNameMismatch) != 0)
            issues.Add(CertificateIssue.ServerAddressesNotMatch);
        if ((errors & SslPolicyErrors.RemoteCertificateNotAvailable) != 0)
            issues.Add(CertificateIssue.NotAvailable);

        HttpWebRequest request = sender as HttpWebRequest;
        string host = request != null ? request.RequestUri.Host : Convert.ToString(sender);
        SslCertificateInvalidEventArgs args = new SslCertificateInvalidEventArgs(host, certificate, issues, errors);
        handler(this, args);

        lock (sync)
        {
            switch (args.GetAction())
            {
                case SslCertificateInvalidAction.IgnoreError:
                    ignoreAll = true;
                    return true;
                case SslCertificateInvalidAction.DoTry:
                    acceptedCertificates.Add(hash);
                    return true;
                default:
                    return false;
            }
        }
    }
}
