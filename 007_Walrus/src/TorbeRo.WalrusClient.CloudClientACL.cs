/*
 * AclEditor loads the ACL of a bucket, or of an object when bucketKey is set. It copies the ACL
 * into m_internalList as CloudClientACE entries keyed by principal name. Editing methods change
 * both m_internalList and the AclContainer m_acl. Save then clears every grant in m_acl, rebuilds
 * them from the entries and uploads the container, so the list entries are what persist. The owner
 * and the three group principals are always listed first, followed by the other grantees.
 */
using System;
using System.Collections.Generic;
using TorbeRo.Base.Collections;
using TorbeRo.Base.Data;
using TorbeRo.Client.Options;
using TorbeRo.Client.Security;
using StringTables;

public class AclEditor : CloudClientACL
{
    private AclContainer m_acl;
    private readonly Settings m_settings;
    private readonly string m_bucketName;
    private readonly string m_bucketKey;
    private readonly bool m_isS3;

    #region .ctor

    /// <summary>
    /// Runs once before AclEditor is first used. The strings it sets are static on CloudClientACE,
    /// so they apply to every entry in the process.
    /// </summary>
    static AclEditor()
    {
        // The entries give their rights under the permission names this editor grants.
        CloudClientACE.FullControlPermission = StringTable.Text1();
        CloudClientACE.WritePermission = StringTable.Text2();
        CloudClientACE.ReadPermission = StringTable.Text3();
        CloudClientACE.WriteAcpPermission = StringTable.Text4();
        CloudClientACE.ReadAcpPermission = StringTable.Text5();
    }

    public AclEditor(Settings settings, string bucketName, string bucketKey)
        :this(settings, bucketName, bucketKey, false)
    {
    }

    public override object GetOwner()
    {
        return m_acl.Owner;
    }

    public AclEditor(Settings settings, string bucketName, string bucketKey, bool isS3)
    {
        m_settings = settings;
        m_bucketName = bucketName;
        m_bucketKey = bucketKey;
        m_isS3 = isS3;

        m_internalList = new Dictionary<string, CloudClientACE>();

        // A single request loads the ACL. An empty bucketKey selects the bucket ACL, otherwise the
        // object ACL is read.
        var webServiceClient = ClientFactory.GetClient(settings, isS3);

        AclContainer acl;
        if (string.IsNullOrEmpty(bucketKey))
        {
            acl = webServiceClient.GetBucketAcl(bucketName);
        }
        else
        {
            acl = webServiceClient.GetObjectAcl(bucketName, bucketKey, null);
        }
        m_acl = acl;

        bool hasFullControl = false;
        bool hasWrite = false;
        bool hasRead = false;
        bool hasWriteAcp = false;
        bool hasReadAcp = false;
        ReadOnlyList<string> principalPermissions = null;

        var principal = acl.Owner;

        // The owner entry takes the owner's ID and group flag, gets a name formatted from a
        // StringTable template, and is typed as BucketOwner.
        var adminsGroup = new ACLPrincipal(principal.ID, string.Format(StringTable.Text0(), principal.Name), principal.IsGroup, PrincipalType.BucketOwner);

        var list = new List<ACLPrincipal>();
        list.Add(adminsGroup);
        list.Add(AclConstants.WellKnownPrincipals.AuthenticatedUsers);
        list.Add(AclConstants.WellKnownPrincipals.AllUsers);
        list.Add(AclConstants.WellKnownPrincipals.LogDelivery);

        // Each of these four principals is listed even when it has no grants; in that case all
        // five flags are false.
        list.ForEach(groupPrincipal =>
        {
            principalPermissions = acl.GetPermissions(groupPrincipal);
            hasFullControl = principalPermissions.Contains(StringTable.Text1());
            // Every right is also true when full control is present. For example, a principal
            // whose only permission is the full-control string gets all five flags set.
            hasWrite = principalPermissions.Contains(StringTable.Text2()) | hasFullControl;
            hasRead = principalPermissions.Contains(StringTable.Text3()) | hasFullControl;
            hasWriteAcp = principalPermissions.Contains(StringTable.Text4()) | hasFullControl;
            hasReadAcp = principalPermissions.Contains(StringTable.Text5()) | hasFullControl;

            AddPrincipalVIP(groupPrincipal,
                hasFullControl,
                hasWrite,
                hasRead,
                hasWriteAcp,
                hasReadAcp);
        });

        foreach(var item in acl.ToList())
        {
            // Matches on ID so that the owner and the groups added above are not listed twice.
            if (item.ID == principal.ID ||
                item.ID == AclConstants.WellKnownPrincipals.AuthenticatedUsers.ID ||
                item.ID == AclConstants.WellKnownPrincipals.AllUsers.ID ||
                item.ID == AclConstants.WellKnownPrincipals.LogDelivery.ID)
            {
                // skip this, it was added previously
                continue;
            }

            principalPermissions = acl.GetPermissions(item);
            hasFullControl = principalPermissions.Contains(StringTable.Text1());
            hasWrite = principalPermissions.Contains(StringTable.Text2()) | hasFullControl;
            hasRead = principalPermissions.Contains(StringTable.Text3()) | hasFullControl;
            hasWriteAcp = principalPermissions.Contains(StringTable.Text4()) | hasFullControl;
            hasReadAcp = principalPermissions.Contains(StringTable.Text5()) | hasFullControl;

            AddPrincipalVIP(item,
                hasFullControl,
                hasWrite,
                hasRead,
                hasWriteAcp,
                hasReadAcp);
        }
    }

    private CloudClientACE AddPrincipalVIP(ACLPrincipal principal, bool fullcontrol, bool write, bool read, bool writeAcp, bool readAcp)
    {
        var cloudClientACE = new CloudClientACE(principal);
        cloudClientACE.FullControl = fullcontrol;
        cloudClientACE.Write = write;
        cloudClientACE.Read = read;
        cloudClientACE.WriteACP = writeAcp;
        cloudClientACE.ReadACP = readAcp;

        // Dictionary.Add throws ArgumentException on a duplicate key, so two principals with the
        // same Name make the constructor or an add call fail.
        m_internalList.Add(principal.Name, cloudClientACE);

        return cloudClientACE;
    }

    #endregion

    #region public methods

    public override CloudClientACE AddPrincipal(string name, bool fullControl, bool write, bool read, bool writeAcp, bool readAcp)
    {
        if (!Exists(name))
        {
            // The list entry uses the user info from PrincipalFactory with the requested flags,
            // while m_acl gets a single grant for a new principal with a null ID. Because Save
            // rebuilds m_acl from the list, only the list entry persists.
            var user = PrincipalFactory.GetUserInfo(name, false);
            m_acl.AddPermission(new ACLPrincipal(null, name, false), StringTable.Text3());
            return AddPrincipalVIP(user, fullControl, write, read, writeAcp, readAcp);
        }
        return null;
    }

    public override CloudClientACE AddPrincipal(ACLPrincipal principal, bool fullControl, bool write, bool read, bool writeAcp, bool readAcp)
    {
        // Full control also writes each of the four separate grants, but the entry receives the
        // flags exactly as they were passed.
        if (read || fullControl)
        {
            m_acl.AddPermission(principal, StringTable.Text3());
        }

        if (write || fullControl)
        {
            m_acl.AddPermission(principal, StringTable.Text2());
        }

        if (readAcp || fullControl)
        {
            m_acl.AddPermission(principal, StringTable.Text5());
        }

        if (writeAcp || fullControl)
        {
            m_acl.AddPermission(principal, StringTable.Text4());
        }

        if (fullControl)
        {
            m_acl.AddPermission(principal, StringTable.Text1());
        }

        return AddPrincipalVIP(principal, 
            fullControl, 
            write,
            read,
            writeAcp,
            readAcp);
    }

    public override void RemovePrincipal(string principalID)
    {
        if (Exists(principalID))
        {
            // The key is a principal name, because m_internalList is keyed by Name.
            var principal = this.m_internalList[principalID].Principal;

            m_internalList.Remove(principalID);

            string[] permissions = { 
                    StringTable.Text1(),
                    StringTable.Text2(),
                    StringTable.Text3(),
                    StringTable.Text4(),
                    StringTable.Text5() 
                };

            // All five permission strings are removed from m_acl for this principal, whichever of
            // them it held.
            foreach (string permission in permissions)
            {
                m_acl.RemoveAcl(principal, permission);
            }
        }
    }

    /// <summary>
    /// When no user id is stored yet, it is taken from the owner of the edited access list and
    /// kept in the settings for later calls.
    /// </summary>
    public override void SubstituteOwner()
    {
        var settings  = ((WalrusSettings) m_settings);
        if (string.IsNullOrEmpty(settings.UserID))
        {
            // The extra request is made only when no user ID is stored yet.
            var client = ClientFactory.GetClient(m_settings, m_isS3);
            var owner = string.IsNullOrEmpty(m_bucketKey)
                ? client.GetBucketAcl(m_bucketName)
                : client.GetObjectAcl(m_bucketName, m_bucketKey, null);

            settings.UserID = owner.Owner.ID;
        }
        // If the fetched owner had no ID either, the owner is not substituted.
        if (!string.IsNullOrEmpty(settings.UserID))
        {
            m_acl.SubstituteOwner(settings.UserID);
        }
    }

    public override void Save()
    {
        var client = ClientFactory.GetClient(m_settings, m_isS3);

        // Clears every existing grant first, so that the uploaded ACL matches the edited entries
        // exactly.
        foreach (var principal in this.m_acl.ToList())
        {
            foreach (var permission in m_acl.GetPermissions(principal))
            {
                m_acl.RemoveAcl(principal, permission);
            }
        }

        foreach (var acl in m_internalList.Values)
        {
            foreach (var permission in acl.Permissions)
            {
                m_acl.AddPermission(acl.Principal, permission);
            }
        }

        // The bucket ACL is always fetched, even when an object is being edited. When the edited
        // ACL's owner differs from the bucket owner, the bucket owner is given all five
        // permissions, and a failure on any one of them is ignored.
        var bucketAcl = client.GetBucketAcl(m_bucketName);
        if (CurrentOwner.ID != bucketAcl.Owner.ID)
        {
            string[] permissions = { 
                    StringTable.Text1(),
                    StringTable.Text2(),
                    StringTable.Text3(),
                    StringTable.Text4(),
                    StringTable.Text5() 
                };

            foreach (var permission in permissions)
            {
                try
                {
                    m_acl.AddPermission(bucketAcl.Owner, permission);
                }
                catch (Exception) { }
            }
        }


        // The same bucketKey test as in the constructor decides whether a bucket or an object ACL
        // is written.
        if (string.IsNullOrEmpty(m_bucketKey))
        {
            client.PutBucketAcl(m_bucketName, m_acl);
        }
        else
        {
            client.PutObjectAcl(m_bucketName, m_bucketKey, null, m_acl);
        }
    }

    #region browsing support

    internal ACLPrincipal CurrentOwner
    {
        get { return m_acl.Owner; }
    }

    #endregion

    #endregion

    public override CloudClientACE Find(string id)
    {
        CloudClientACE ace = null;
        // Returns null for an unknown key. The lookup uses principal names, as AddPrincipalVIP and
        // Add store them.
        if (m_internalList.ContainsKey(id))
        {
            ace = m_internalList[id];
        }
        return ace;
    }

    public override void Add(CloudClientACE ace)
    {
        m_internalList.Add(ace.Principal.Name, ace);
    }

    public override void Clear()
    {
        this.m_internalList.Clear();

        var isIAMUser = m_acl.IsIAMUser;
        var owner = m_acl.Owner;
        // The new container keeps the previous IAM flag and owner. The loop below then removes
        // entries from the last index down to the first, fetching the list again on each step.
        m_acl = new AclContainer(isIAMUser, owner, AclStorage.GetBucketOwner);
        for (int i = m_acl.ToList().Count - 1; i >= 0; --i)
        {
            m_acl.RemoveAcl(m_acl.ToList()[i]);
        }
    }

    public override IEnumerator<CloudClientACE> GetEnumerator()
    {
        return m_internalList.Values.GetEnumerator();
    }
}
