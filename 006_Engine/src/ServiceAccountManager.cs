/*
 * Manages the logon account and running state of the product's Windows service. A static
 * constructor sets the default administrator domain and user name once, using an account and SID
 * lookup; SetServicePassword and IsServiceAccountCurrentUser read these defaults. Every account
 * change goes through ApplyServiceAccount, which finds the service through WMI, checks the
 * credentials with LogonUser, grants a logon right through the LSA, invokes a WMI method with the
 * new account, and then stops and starts the service with ServiceController. ApplyServiceAccount
 * reports progress through a static handler that callers attach with AddProgressHandler or the
 * ProgressChanged event. The one-line members at the end forward to these methods under the names
 * the console uses.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.ServiceProcess;
using System.Text;
using System.Threading;

using Obfuscated.Strings;

public class ServiceAccountManager
{
    /// <summary>
    /// The defaults come from StringTable. The static constructor replaces them only when the
    /// translated account name splits into exactly two backslash-separated fields.
    /// </summary>
    private static readonly string adminUserName;
    private static readonly string adminDomain;

    /// <summary>
    /// The static constructor uses this overload, which takes uint sizes and an out SidNameUse.
    /// GrantServiceLogonRight uses the int overload below. Both bind to the same native function.
    /// </summary>
    [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
    private static extern bool LookupAccountName(string systemName, string accountName, IntPtr sid, ref uint sidLength, StringBuilder referencedDomainName, ref uint domainNameLength, out SidNameUse use);

    [DllImport("advapi32.dll", SetLastError = true)]
    public static extern bool LogonUser(string userName, string domain, string password, int logonType, int logonProvider, out IntPtr token);

    [DllImport("kernel32.dll", SetLastError = true)]
    private static extern bool CloseHandle(IntPtr handle);

    [DllImport("advapi32", CharSet = CharSet.Unicode)]
    public static extern void FreeSid(IntPtr sid);

    [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
    private static extern bool LookupAccountName(string systemName, string accountName, IntPtr sid, ref int sidLength, StringBuilder referencedDomainName, ref int domainNameLength, ref int use);

    [DllImport("kernel32.dll")]
    private static extern int GetLastError();

    [DllImport("advapi32.dll", SetLastError = true,PreserveSig = true)]
    private static extern uint LsaAddAccountRights(IntPtr policyHandle, IntPtr accountSid, UnicodeString[] userRights, uint countOfRights);

    [DllImport("advapi32.dll")]
    private static extern long LsaClose(IntPtr policyHandle);

    [DllImport("advapi32.dll")]
    private static extern uint LsaOpenPolicy(ref UnicodeString systemName, ref ObjectAttributes objectAttributes, int desiredAccess, out IntPtr policyHandle);

    [DllImport("advapi32.dll")]
    private static extern uint LsaNtStatusToWinError(uint status);

    /// <summary>
    /// Bit flags for LsaOpenPolicy. GrantServiceLogonRight casts each of the thirteen to int and
    /// ORs them, giving 0x1FFF, which fits the int parameter.
    /// </summary>
    [Flags]
    private enum LsaPolicyAccess : long
    {
        ViewLocalInformation = 0x00000001L,
        ViewAuditInformation = 0x00000002L,
        GetPrivateInformation = 0x00000004L,
        TrustAdmin = 0x00000008L,
        CreateAccount = 0x00000010L,
        CreateSecret = 0x00000020L,
        CreatePrivilege = 0x00000040L,
        SetDefaultQuota = 0x00000080L,
        SetAuditRequirements = 0x00000100L,
        AuditLogAdmin = 0x00000200L,
        ServerAdmin = 0x00000400L,
        LookupNames = 0x00000800L,
        Notify = 0x00001000L,
    }

    /// <summary>
    /// Receives the account type from the static constructor's lookup; nothing reads the value
    /// afterward.
    /// </summary>
    public enum SidNameUse
    {
        User = 0x01,
        Group = 0x02,
        Domain = 0x03,
        Alias = 0x04,
        WellKnownGroup = 0x05,
        DeletedAccount = 0x06,
        Invalid = 0x07,
        Unknown = 0x08,
        Computer = 0x09,
    }

    /// <summary>
    /// The field order follows the LSA counted-string layout: Length and MaximumLength count bytes,
    /// and Buffer points at UTF-16 text. GrantServiceLogonRight passes a zeroed instance with a
    /// null Buffer to LsaOpenPolicy as the system name.
    /// </summary>
    private struct UnicodeString
    {
        public ushort Length;
        public ushort MaximumLength;
        public IntPtr Buffer;
    }

    /// <summary>
    /// Passed to LsaOpenPolicy with every member zero; GrantServiceLogonRight never sets one to a
    /// nonzero value.
    /// </summary>
    private struct ObjectAttributes
    {
        public int Length;
        public IntPtr RootDirectory;
        public UnicodeString ObjectName;
        public uint Attributes;
        public IntPtr SecurityDescriptor;
        public IntPtr SecurityQualityOfService;
    }

    /// <summary>
    /// Carries a status text and a percent from 5 to 100 to progress handlers. The private setters
    /// are called only from the constructor, so an instance does not change after creation.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        private string message;
        public string GetMessage()
        {
            return message;
        }
        private void SetMessage(string value)
        {
            message = value;
        }
        
        private int percent;
        public int GetPercent()
        {
            return percent;
        }
        private void SetPercent(int value)
        {
            percent = value;
        }
        

        public ProgressEventArgs(string text, int progress)
        {
            SetMessage(text);
            SetPercent(progress);
        }

        // The console's names for GetPercent and GetMessage.
        public int Progress { get { return GetPercent(); } }
        public string Message { get { return GetMessage(); } }
    }

    /// <summary>
    /// Holds the combined delegate of all subscribers and is null when nobody is attached. Only the
    /// compare-and-swap loops in AddProgressHandler and RemoveProgressHandler replace it.
    /// </summary>
    private static EventHandler<ProgressEventArgs> progressHandler;

    /// <summary>
    /// Joins the constructor's domain and user name through QualifyAccount.
    /// </summary>
    public static string GetQualifiedUserName()
    {
        return QualifyAccount(adminDomain, adminUserName);
    }

    /// <summary>
    /// If userName already contains the StringTable.Lb marker, it is returned unchanged and domain
    /// is ignored. Otherwise both parts are formatted through StringTable.n. A null userName throws
    /// on Contains.
    /// </summary>
    public static string QualifyAccount(string domain, string userName)
    {
        if (userName.Contains(StringTable.Lb()))
        {
            return userName;
        }

        return string.Format(StringTable.n(), domain, userName);
    }

    /// <summary>
    /// Runs once, before the class is first used. Any failure in the lookup or translation is
    /// caught and logged, so the StringTable defaults from the first two lines stay in place and
    /// type initialization does not fail.
    /// </summary>
    static ServiceAccountManager()
    {
        adminUserName = StringTable.LC();
        adminDomain = StringTable.r();

        try
        {
            // look up the machine account SID to derive the local Administrator account from it
            StringBuilder referencedDomainName = new StringBuilder();
            // The same 4096 is the SID buffer size in bytes and is passed in pcbSid.
            const int Max_name = 4096;
            IntPtr adminAccountSID = Marshal.AllocHGlobal(Max_name);
            uint pcbSid = Max_name;
            SidNameUse peUse;

            uint cchReferencedDomainName = (uint)referencedDomainName.Capacity;
            // A null system name runs the lookup on the local machine. The domain buffer has only
            // the StringBuilder's default capacity, so a longer domain name makes the call return
            // false and takes the warning branch.
            bool status = LookupAccountName(null, Environment.MachineName, adminAccountSID, ref pcbSid, referencedDomainName, ref cchReferencedDomainName, out peUse);
            if (status)
            {
                var sid = new SecurityIdentifier(adminAccountSID);
                // The SID string goes through the StringTable.Lc format to build a second SID
                // string. The native buffer is freed only after SecurityIdentifier has read it.
                string adminSid = string.Format(StringTable.Lc(), sid.Value);
                Marshal.FreeHGlobal(adminAccountSID);

                // now we have the local system admin sid.  We can create an NTAccount object and get its value
                var accountSid = new SecurityIdentifier(adminSid);
                // Translate throws IdentityNotMappedException when no account has this SID, and
                // the outer catch logs it.
                var objacct = (NTAccount)accountSid.Translate(typeof(NTAccount));
                if (objacct != null)
                {
                    // machineName\Administrator
                    string[] fields = objacct.Value.Split('\\');
                    // Only a value with exactly one backslash, such as HOST\name giving two
                    // fields, replaces the defaults. Any other shape keeps them and logs the full
                    // value.
                    if (fields.Length == 2)
                    {
                        adminDomain = fields[0];
                        adminUserName = fields[1];
                    }
                    else
                    {
                        Log2.WarnFormat5(StringTable.LD(), objacct.Value);
                    }
                }
            }
            else
            {
                Log2.Warn3(StringTable.Ld());
            }
        }
        catch (Exception ex)
        {
            Log2.Error2(StringTable.LE(), ex);
        }
    }

    /// <summary>
    /// Returns the first WMI instance whose StringTable.Le property equals
    /// ProductInfo.GetServiceName() under a case-sensitive comparison, or null if none matches.
    /// EnumerateServices is lazy, so the enumeration stops at the match.
    /// </summary>
    private static ManagementObject GetServiceObject()
    {
        foreach (ManagementObject service in EnumerateServices())
        {

            if (String.Compare(service.GetPropertyValue(StringTable.Le()).ToString(), ProductInfo.GetServiceName()) == 0)
            {
                return service;
            }
        }
        return null;
    }

    /// <summary>
    /// This is an iterator: the ManagementClass for the StringTable.lK path is created and queried
    /// only when the caller starts enumerating, and each instance is yielded as it is read.
    /// </summary>
    private static IEnumerable<ManagementObject> EnumerateServices()
    {
        var wmiClass = new ManagementClass(StringTable.lK());
        foreach (ManagementObject currentObject in wmiClass.GetInstances())
        {
            yield return currentObject;
        }
    }

    /// <summary>
    /// isLocalSystem stays null when the service is missing or any step throws. Otherwise it is set
    /// from the full account name before the domain part is removed. Returns the account without
    /// its domain, or an empty string on those failures.
    /// </summary>
    public static string GetServiceLogonAccount(out bool? isLocalSystem)
    {
        isLocalSystem = null;
        try
        {
            var service = GetServiceObject();
            if (service == null)
            {
                Log2.Warn3(StringTable.LF());

                return string.Empty;
            }

            var userName = service.GetPropertyValue(StringTable.Lf()).ToString();
            // Compares against the same StringTable.LG value that ResetServiceAccount passes as
            // the account name, using an ordinal, case-sensitive match.
            isLocalSystem = userName.Equals(StringTable.LG());
            Log2.InfoFormat4(StringTable.Lg(), userName);

            if (userName.IndexOf('\\') >= 0)
            {
                userName = userName.Substring(userName.IndexOf('\\') + 1);
            }

            return userName;
        }
        catch (Exception ex)
        {
            Log2.Warn2(StringTable.LH(), ex);
            return string.Empty;
        }
    }

    /// <summary>
    /// Does the same lookup as GetServiceLogonAccount and discards the local-system flag.
    /// </summary>
    public static string GetServiceAccount()
    {
        bool? d;
        return GetServiceLogonAccount(out d);
    }

    /// <summary>
    /// Compares the service account, already stripped of its domain, with adminUserName from the
    /// static constructor, ignoring case. The domain is not compared, so the same user name in two
    /// domains counts as a match.
    /// </summary>
    public static bool IsServiceAccountCurrentUser()
    {
        return String.Compare(GetServiceAccount(), adminUserName, true) == 0;
    }
    

    /// <summary>
    /// Resets the service logon account to the local system account.
    /// </summary>
    public static void ResetServiceAccount()
    {
        ApplyServiceAccount(StringTable.Cr(), StringTable.LG(), StringTable.Cr(), true);
    }

    public static void ConfigureServiceLogon(string domain, string userName, string password)
    {
        ApplyServiceAccount(domain, userName, password, false);
    }

    /// <summary>
    /// Runs its steps in a fixed order. It looks up the service; for a named account it then
    /// validates the credentials and grants the logon right. It then changes the account and
    /// restarts the service. Any exception is logged and rethrown, so callers see the first step
    /// that failed and later steps do not run. In the local-system case the password sent is null.
    /// </summary>
    protected static void ApplyServiceAccount(string domain, string userName, string password, bool isLocalSystem)
    {
        try
        {
            string serviceUserName = isLocalSystem
                                         ? userName
                                         : QualifyAccount(domain, userName);
            Log2.InfoFormat4(StringTable.Lh(), serviceUserName);

            // Progress rises through 5, 15, 20, 30 and 40, then 50 and 60 if a stop is needed,
            // then 70 and 100 for the start. The local-system path skips 15 and 20.
            ReportProgress(StringTable.LI(), 5);

            ManagementObject oService = GetServiceObject();
            if (oService == null)
            {
                throw new Exception(String.Format(StringTable.Li(), ProductInfo.GetServiceName()));
            }


            if (!isLocalSystem)
            {
                ReportProgress(String.Format(StringTable.LJ(), serviceUserName), 15);

                // The credentials are checked before any change, so a wrong password aborts with
                // the account unchanged.
                if (!ValidateCredentials(domain, userName, password))
                {
                    throw new Exception(String.Format(StringTable.Lj(), serviceUserName));
                }

                ReportProgress(StringTable.LK(), 20);
                // The Boolean result of the grant is ignored. A failed grant is only logged inside
                // it, and the account change still goes ahead.
                GrantServiceLogonRight(domain, userName);
            }

            ReportProgress(String.Format(StringTable.Lk(), serviceUserName), 30);

            // Passes eleven positional arguments. Only the seventh (the qualified account name)
            // and the eighth (the password, or null for local system) are set; every other entry
            // is passed as null.
            object result = oService.InvokeMethod(StringTable.LL(), new object[] { null, null, null, null, null, null, serviceUserName, isLocalSystem ? null : password, null, null, null });
            int resultValue;
            // If the result does not parse as an integer, the description and the failure check
            // are both skipped, and the restart below still runs.
            if (Int32.TryParse(result.ToString(), out resultValue))
            {
                string errorDesciption = StringTable.Ll();
                // Codes 0 to 24 each select a StringTable message. Any other code keeps the
                // StringTable.Ll default; code 30, for example, is reported with that default and
                // then thrown because it is nonzero.
                switch (resultValue)
                {
                    case 0: errorDesciption = StringTable.co(); break;
                    case 1: errorDesciption = StringTable.LM(); break;
                    case 2: errorDesciption = StringTable.Lm(); break;
                    case 3: errorDesciption = StringTable.LN(); break;
                    case 4: errorDesciption = StringTable.Ln(); break;
                    case 5: errorDesciption = StringTable.LO(); break;
                    case 6: errorDesciption = StringTable.Lo(); break;
                    case 7: errorDesciption = StringTable.LP(); break;
                    case 8: errorDesciption = StringTable.Lp(); break;
                    case 9: errorDesciption = StringTable.LQ(); break;
                    case 10: errorDesciption = StringTable.Lq(); break;
                    case 11: errorDesciption = StringTable.LR(); break;
                    case 12: errorDesciption = StringTable.Lr(); break;
                    case 13: errorDesciption = StringTable.LS(); break;
                    case 14: errorDesciption = StringTable.Ls(); break;
                    case 15: errorDesciption = StringTable.LT(); break;
                    case 16: errorDesciption = StringTable.Lt(); break;
                    case 17: errorDesciption = StringTable.LU(); break;
                    case 18: errorDesciption = StringTable.Lu(); break;
                    case 19: errorDesciption = StringTable.LV(); break;
                    case 20: errorDesciption = StringTable.Lv(); break;
                    case 21: errorDesciption = StringTable.LW(); break;
                    case 22: errorDesciption = StringTable.Lw(); break;
                    case 23: errorDesciption = StringTable.LX(); break;
                    case 24: errorDesciption = StringTable.Lx(); break;
                }
                ReportProgress(String.Format(StringTable.LY(), errorDesciption), 40);

                Log2.InfoFormat4(StringTable.Ly(), errorDesciption);

                // Only a zero code continues to the restart. Any other numeric code aborts after
                // its description has been logged.
                if (resultValue != 0)
                {
                    throw new Exception(String.Format(StringTable.LZ(), errorDesciption));
                }
            }

            // restart the service
            ServiceController[] services = ServiceController.GetServices();
            foreach (ServiceController service in services)
            {
                // Matches services by DisplayName against the same product name that
                // GetServiceObject matched through a WMI property.
                if (service.DisplayName == ProductInfo.GetServiceName())
                {
                    // A service that is already stopped goes straight to the start, so the new
                    // account takes effect either way.
                    if (service.Status != ServiceControllerStatus.Stopped)
                    {
                        //1. Stop Service
                        ReportProgress(StringTable.Lz(), 50);
                        Log2.Info3(StringTable.lA());

                        service.Stop();
                        // WaitForStatus throws a timeout exception after 30 seconds; the catch
                        // below logs and rethrows it.
                        service.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, 30));

                        ReportProgress(StringTable.la(), 60);
                        Log2.Info3(StringTable.la());
                    }

                    //2. Start Service
                    ReportProgress(StringTable.lB(), 70);
                    Log2.Info3(StringTable.lb());

                    service.Start();
                    service.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 30));

                    ReportProgress(StringTable.lC(), 100);
                    Log2.Info3(StringTable.lC());
                }
            }
        }
        catch (Exception ex)
        {
            Log2.Error2(StringTable.lc(), ex);
            throw;
        }
    }

    /// <summary>
    /// Applies a new password to the constructor's default account through the full named-account
    /// path, including validation, granting the logon right and the restart.
    /// </summary>
    public static void SetServicePassword(string password)
    {
        ConfigureServiceLogon(adminDomain, adminUserName, password);
    }

    /// <summary>
    /// Stops at the first service whose DisplayName matches. Returns true only when that service is
    /// Running; returns false for any other status, when nothing matches, or when enumeration
    /// throws.
    /// </summary>
    public static bool IsServiceRunning()
    {
        try
        {
            ServiceController[] services = ServiceController.GetServices();
            foreach (ServiceController service in services)
            {
                if (service.DisplayName == ProductInfo.GetServiceName())
                {
                    if (service.Status == ServiceControllerStatus.Running)
                    {
                        return true;
                    }
                    return false;
                }
            }
        }
        catch (Exception ex)
        {
            Log2.Error2(StringTable.lD(), ex);
        }
        return false;
    }

    /// <summary>
    /// Starts each matching service that is not already Running. With failOnRestart false, a
    /// failure is only logged and the method returns normally.
    /// </summary>
    public static void StartServiceIfNotRunning(bool failOnRestart = true)
    {
        try
        {
            ServiceController[] services = ServiceController.GetServices();
            foreach (ServiceController service in services)
            {
                if (service.DisplayName == ProductInfo.GetServiceName() && service.Status != ServiceControllerStatus.Running)
                {
                    Log2.Info3(StringTable.lb());

                    service.Start();
                    service.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 30));
                    
                    Log2.Info3(StringTable.lC());
                }
            }
        }
        catch (Exception ex)
        {
            Log2.Error2(StringTable.lD(), ex);
            if (failOnRestart)
            {
                throw;                
            }
        }
    }

    /// <summary>
    /// Works like StartServiceIfNotRunning in reverse: stops each matching service that is not
    /// already Stopped, waits up to 30 seconds, and rethrows failures only when failOnStop is true.
    /// </summary>
    public static void StopServiceIfRunning(bool failOnStop = true)
    {
        try
        {
            ServiceController[] services = ServiceController.GetServices();
            foreach (ServiceController service in services)
            {
                if (service.DisplayName == ProductInfo.GetServiceName() && service.Status != ServiceControllerStatus.Stopped)
                {
                    Log2.Info3(StringTable.ld());

                    service.Stop();
                    service.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, 30));

                    Log2.Info3(StringTable.la());
                }
            }
        }
        catch (Exception ex)
        {
            Log2.Error2(StringTable.lE(), ex);
            if (failOnStop)
            {
                throw;
            }
        }
    }

    /// <summary>
    /// Both calls rethrow, so a failed stop prevents the start from being tried.
    /// </summary>
    public static void RestartService()
    {
        StopServiceIfRunning(true);
        StartServiceIfNotRunning(true);
    }

    /// <summary>
    /// Adds a handler without a lock. It reads the field, builds the combined delegate, and swaps
    /// it in only if the field still holds the value it read. If another thread changed the field
    /// meanwhile, CompareExchange returns the newer value and the loop retries with it, so no
    /// concurrent subscription is lost.
    /// </summary>
    public static void AddProgressHandler(EventHandler<ProgressEventArgs> value)
    {
        EventHandler<ProgressEventArgs> handler2;
        EventHandler<ProgressEventArgs> current = progressHandler;
        do
        {
            handler2 = current;
            EventHandler<ProgressEventArgs> handler3 = (EventHandler<ProgressEventArgs>)Delegate.Combine(handler2, value);
            current = Interlocked.CompareExchange<EventHandler<ProgressEventArgs>>(ref progressHandler, handler3, handler2);
        }
        while (current != handler2);
    }

    /// <summary>
    /// Uses the same retry loop as AddProgressHandler with Delegate.Remove. Removing a handler that
    /// was never added leaves the field unchanged.
    /// </summary>
    public static void RemoveProgressHandler(EventHandler<ProgressEventArgs> value)
    {
        EventHandler<ProgressEventArgs> handler2;
        EventHandler<ProgressEventArgs> current = progressHandler;
        do
        {
            handler2 = current;
            EventHandler<ProgressEventArgs> handler3 = (EventHandler<ProgressEventArgs>)Delegate.Remove(handler2, value);
            current = Interlocked.CompareExchange<EventHandler<ProgressEventArgs>>(ref progressHandler, handler3, handler2);
        }
        while (current != handler2);
    }

    /// <summary>
    /// The sender is always null. Handlers run synchronously on the thread making the account
    /// change, so a slow handler delays each step.
    /// </summary>
    private static void ReportProgress(string message, int percent)
    {
        if (progressHandler != null)
        {
            progressHandler(null, new ProgressEventArgs(message, percent));
        }
    }

    /// <summary>
    /// Returns true only if LogonUser produces a token. The finally block closes the token on every
    /// path. A false result gives no reason, because no error code is read.
    /// </summary>
    public static bool ValidateCredentials(string domain, string userName, string password)
    {
        IntPtr zero = IntPtr.Zero;
        try
        {
            if (LogonUser(userName, domain, password, 2, 0, out zero))
            {
                return true;
            }
            return false;
        }
        finally
        {
            if (zero != IntPtr.Zero)
            {
                CloseHandle(zero);
            }
        }
    }

    public static bool SplitAccountName(string input, out string domain, out string userName)
    {
        if (input.Contains(StringTable.BL()))
        {
            var parts = input.Split('\\');
            domain = parts[0];
            userName = parts[1];
            return true;
        }

        if (input.Contains(StringTable.Lb()))
        {
            domain = null;
            userName = input;
            return true;
        }
        
        domain = StringTable.r();
        userName = input;
        return true;
    }

    /// <summary>
    /// Resolves the account name to a SID with two LookupAccountName calls, opens the local LSA
    /// policy, adds one right from StringTable.lG to that SID, and closes the policy. Returns true
    /// only when the lookup, the open and the add all succeed. Each failure is logged with its
    /// Windows error code rather than thrown.
    /// </summary>
    public static bool GrantServiceLogonRight(string domain, string userName)
    {
        Log2.Info3(StringTable.le());

        IntPtr accountSid = IntPtr.Zero;

        int sidLength = 0;
        StringBuilder domainName2 = new StringBuilder(domain);
        int cbDomainName = 0;
        int peUse = 0;

        // This is a sizing call. With a null SID buffer and zero lengths it fails, but it writes
        // the required SID byte count and domain character count into sidLength and cbDomainName.
        // Its result is ignored. The empty system name runs the lookup on the local machine.
        LookupAccountName(string.Empty, userName, accountSid, ref sidLength,
            domainName2, ref cbDomainName, ref peUse);

        // The domain argument only seeded the builder that is discarded here. The account is
        // resolved from userName alone, with buffers of the size the first call reported.
        domainName2 = new StringBuilder(cbDomainName);

        // This buffer is released through Marshal.FreeHGlobal only on the success path; when the second lookup
        // fails it is not freed here.
        accountSid = Marshal.AllocHGlobal(sidLength);

        bool result = LookupAccountName(string.Empty, userName, accountSid,
            ref sidLength, domainName2, ref cbDomainName, ref peUse);

        long winErrorCode;

        if (!result)
        {
            winErrorCode = GetLastError();
            Log2.ErrorFormat5(StringTable.lF(), winErrorCode);
        }
        else // lookup successful, now grant the right to log on as a service
        {
            var whatSystemName = new UnicodeString();
            IntPtr lsaPolicyHandle;

            var oa = new ObjectAttributes();
            oa.Length = 0;
            oa.RootDirectory = IntPtr.Zero;
            oa.Attributes = 0;
            oa.SecurityDescriptor = IntPtr.Zero;
            oa.SecurityQualityOfService = IntPtr.Zero;

            // A zeroed system name opens the local policy. The access mask combines every flag in
            // LsaPolicyAccess.
            uint p = LsaOpenPolicy(ref whatSystemName, ref oa, (int)LsaPolicyAccess.GetPrivateInformation | (int)LsaPolicyAccess.Notify | (int)LsaPolicyAccess.CreateAccount | (int)LsaPolicyAccess.ServerAdmin | (int)LsaPolicyAccess.SetAuditRequirements | (int)LsaPolicyAccess.ViewLocalInformation | (int)LsaPolicyAccess.CreatePrivilege | (int)LsaPolicyAccess.ViewAuditInformation | (int)LsaPolicyAccess.CreateSecret | (int)LsaPolicyAccess.TrustAdmin | (int)LsaPolicyAccess.SetDefaultQuota | (int)LsaPolicyAccess.AuditLogAdmin | (int)LsaPolicyAccess.LookupNames, out lsaPolicyHandle);

            // LsaOpenPolicy returns an NTSTATUS. The conversion gives zero on success, which is
            // the value winErrorCode is tested and returned against.
            winErrorCode = LsaNtStatusToWinError(p);


            if (winErrorCode != 0)
            {
                Log2.ErrorFormat5(StringTable.lf(), winErrorCode);
            }

            else
            {
                var rightsunicodearray = new UnicodeString[1];

                rightsunicodearray[0] = new UnicodeString();

                rightsunicodearray[0].Buffer = Marshal.StringToHGlobalUni(StringTable.lG());
                // Both lengths count UTF-16 bytes: a 10-character right name gives Length 20
                // without the terminator and MaximumLength 22 with it.
                rightsunicodearray[0].Length = (ushort)(StringTable.lG().Length * 2);
                rightsunicodearray[0].MaximumLength = (ushort)((StringTable.lG().Length + 1) * 2);
                uint pp = LsaAddAccountRights(lsaPolicyHandle, accountSid, rightsunicodearray, 1);

                winErrorCode = LsaNtStatusToWinError(pp);
                if (winErrorCode != 0)
                {
                    Log2.ErrorFormat5(StringTable.lg(), winErrorCode);
                }

                // The policy handle is closed only after a successful open, whether or not the add
                // succeeded.
                LsaClose(lsaPolicyHandle);
            }

            Marshal.FreeHGlobal(accountSid);
        }

        // Reflects the last step that ran: the lookup error, the open result, or the add result.
        return winErrorCode == 0;
    }

    /// <summary>
    /// False until LogEnvironmentInfo or SetIsAdministrator assigns it; nothing here refreshes it
    /// on its own.
    /// </summary>
    public static bool GetIsAdministrator()
    {
        return isAdministrator;
    }
    private static bool isAdministrator;

    public static void SetIsAdministrator(bool value)
    {
        isAdministrator = value;
    }

    /// <summary>
    /// Formats the process's domain and user through StringTable.n, the same format QualifyAccount
    /// uses, but without QualifyAccount's marker check.
    /// </summary>
    public static string GetCurrentUserName()
    {
        return string.Format(StringTable.n(), Environment.UserDomainName, Environment.UserName);
    }

    /// <summary>
    /// Records whether the process runs as an administrator, which also sets the isAdministrator
    /// field. It then logs every service whose executable file name matches StringTable.lI. The
    /// final log line runs even when these checks throw; rights stays at the StringTable.DK default
    /// if the role check did not complete.
    /// </summary>
    public static void LogEnvironmentInfo()
    {
        // check for admin rights
        string rights = StringTable.DK();

        try
        {
            var identity = WindowsIdentity.GetCurrent();
            if (identity != null)
            {
                var principal = new WindowsPrincipal(identity);
                SetIsAdministrator(principal.IsInRole(WindowsBuiltInRole.Administrator));
                rights = GetIsAdministrator().ToString();
            }

            string pathName = string.Empty;
            string serviceName = string.Empty;

            var runningOlders = new Dictionary<string, string>();

            foreach (ManagementObject service in EnumerateServices())
            {
                // Trims the path property, removes a leading quote, and cuts the text at the next
                // quote: "C:\App\x.exe" -a becomes C:\App\x.exe. An unquoted path with arguments
                // stays whole, so its file name then includes the arguments.
                pathName = service.GetPropertyValue(StringTable.lH()).ToString().Trim().TrimStart('"');
                if (pathName.IndexOf('"') > 0)
                {
                    pathName = pathName.Substring(0, pathName.IndexOf('"'));
                }

                serviceName = service.GetPropertyValue(StringTable.lh()).ToString();

                if (String.Compare(PathHelper.GetFileName(pathName), StringTable.lI(), StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // Add throws on a repeated service name. The outer catch then logs the error,
                    // and the remaining services are skipped.
                    runningOlders.Add(serviceName, pathName);
                }
            }

            
            // With more than one match, each entry is logged as a warning; a single match is
            // logged as information.
            foreach (KeyValuePair<string, string> keyValuePair in runningOlders)
            {
                if (runningOlders.Count > 1)
                {
                    Log2.WarnFormat4(StringTable.li(), keyValuePair.Key, keyValuePair.Value);
                }
                else
                {
                    Log2.InfoFormat3(StringTable.li(), keyValuePair.Key, keyValuePair.Value);
                }
            }
        }
        catch (Exception ex)
        {
            Log2.Error2(StringTable.lJ(), ex);
        }

        Log2.InfoFormat2(StringTable.lj(), GetCurrentUserName(), Assembly.GetEntryAssembly().Location, rights);
    }

    // The console's names for the service account members above (CheckServiceRegistered and a
    // reset the account to the local system, the only way the console calls them: with true).
    public static event EventHandler<ProgressEventArgs> ProgressChanged { add { AddProgressHandler(value); } remove { RemoveProgressHandler(value); } }
    /// <summary>
    /// Despite its name, this sets the service logon password for the constructor's default
    /// account.
    /// </summary>
    public static void ChangeEncryptionPassword(string password) { SetServicePassword(password); }
    public static bool ConvertAccountNameToDomainAccountName(string input, out string domain, out string userName) { return SplitAccountName(input, out domain, out userName); }
    public static void ChangeServiceAccount(string domain, string userName, string password) { ConfigureServiceLogon(domain, userName, password); }
    public static void ChangeServiceAccountToLocalSystem() { ResetServiceAccount(); }
    public static void CheckServiceRegistered(bool value) { ResetServiceAccount(); }
    public static void a(bool value) { ResetServiceAccount(); }
    /// <summary>
    /// Only stops the service; failOnStop decides whether a stop failure is rethrown.
    /// </summary>
    public static void UninstallService(bool failOnStop) { StopServiceIfRunning(failOnStop); }
    /// <summary>
    /// Starts the product service if it is not running and rethrows failures, because the default
    /// flag is true.
    /// </summary>
    public static void CheckAndStartTrayIfClosed() { StartServiceIfNotRunning(); }
    public static void d() { StartServiceIfNotRunning(); }
    /// <summary>
    /// Unlike RestartService, the flag governs both steps. With false, a failed stop is logged and
    /// the start is still tried.
    /// </summary>
    public static void A(bool failOnError) { StopServiceIfRunning(failOnError); StartServiceIfNotRunning(failOnError); }
    // The names the console's dialogs and schedule step call.
    public static string GetExchangeServiceAccountName(out bool? isLocalSystem) => GetServiceLogonAccount(out isLocalSystem);
    public static string GetUserName() => GetCurrentUserName();
    /// <summary>
    /// Compares the service account with the constructor's default user name, as
    /// IsServiceAccountCurrentUser does.
    /// </summary>
    public static bool C() => IsServiceAccountCurrentUser();
}
