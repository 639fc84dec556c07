/*
 * Decides which account name to show: at construction it compares the SID of the process's Windows
 * identity with the value of StringTable.KX() and, on a match, keeps that identity's name.
 * QualifiedName returns that stored name in that case, and otherwise joins the settable DomainName
 * and AccountName with a backslash.
 */
using System;
using System.Security.Principal;
using System.Xml.Serialization;
using Obfuscated.Strings;

[Serializable]
public class CurrentUser {
    private string systemAccountName;
    private string accountName;
    private string domainName;
    private string secondaryName;
    private bool isCurrentUser;

    public CurrentUser() {        
        IntPtr handle = WindowsIdentity.GetCurrent().Token;
        using (WindowsIdentity key = new WindowsIdentity(handle)) {
            // Decided once, at construction; IsCurrentUser is ignored by XML serialization, so an
            // object read back takes it from the constructor run in the reading process.
            IsCurrentUser = key.User.Value == StringTable.KX();
            if (IsCurrentUser) {
                systemAccountName = key.Name;
            }
        }
    }

    [XmlIgnore]
    public bool IsCurrentUser { get { return isCurrentUser; } private set { isCurrentUser = value; } }

    public string AccountName {
        get { return accountName; }
        set { accountName = value; }
    }

    public string DomainName {
        get { return domainName; }
        set { domainName = value; }
    }
    public string SecondaryName {
        get { return secondaryName; }
        set { secondaryName = value; }
    }

    public string QualifiedName {
        get {
            if (IsCurrentUser) {
                return systemAccountName;
            }
            return DomainName + "\\" + AccountName;
        }
    }
} // class CurrentUser
