using System;
using System.Collections;
using System.Collections.Generic;
using TorbeRo.Base.Data;

namespace TorbeRo.Client.Security
{
    /// <summary>
    /// One entry of an access list: a principal and the rights it holds. Permissions gives the rights
    /// under the service's permission names (by default the S3 names; a storage kind may set its own).
    /// </summary>
    public class CloudClientACE
    {
        /// <summary>
        /// These are not readonly, so a storage kind can put its own permission names in place;
        /// Permissions reads them on each call.
        /// </summary>
        public static string FullControlPermission = "FULL_CONTROL";
        public static string WritePermission = "WRITE";
        public static string ReadPermission = "READ";
        public static string WriteAcpPermission = "WRITE_ACP";
        public static string ReadAcpPermission = "READ_ACP";

        public CloudClientACE(ACLPrincipal principal)
        {
            Principal = principal;
        }

        public ACLPrincipal Principal { get; private set; }

        public bool FullControl { get; set; }

        public bool Write { get; set; }

        public bool Read { get; set; }

        public bool WriteACP { get; set; }

        public bool ReadACP { get; set; }

        public IEnumerable<string> Permissions
        {
            get
            {
                List<string> permissions = new List<string>();
                // FullControl implies the other four rights. An entry with only FullControl set
                // lists READ, WRITE, READ_ACP, WRITE_ACP and FULL_CONTROL, in that order.
                if (Read || FullControl)
                    permissions.Add(ReadPermission);
                if (Write || FullControl)
                    permissions.Add(WritePermission);
                if (ReadACP || FullControl)
                    permissions.Add(ReadAcpPermission);
                if (WriteACP || FullControl)
                    permissions.Add(WriteAcpPermission);
                if (FullControl)
                    permissions.Add(FullControlPermission);
                return permissions;
            }
        }

        public CloudClientACE Clone()
        {
            // The copy shares the same principal object; only the flags are copied.
            CloudClientACE copy = new CloudClientACE(Principal);
            copy.FullControl = FullControl;
            copy.Write = Write;
            copy.Read = Read;
            copy.WriteACP = WriteACP;
            copy.ReadACP = ReadACP;
            return copy;
        }
    }

    /// <summary>
    /// An editable access list of an item, entries kept by principal name; Save sends it to the
    /// storage.
    /// </summary>
    public abstract class CloudClientACL : IEnumerable<CloudClientACE>
    {
        /// <summary>
        /// Keyed by principal name; Exists and Find look entries up by that name.
        /// </summary>
        protected Dictionary<string, CloudClientACE> m_internalList = new Dictionary<string, CloudClientACE>();

        public virtual object GetOwner()
        {
            return null;
        }

        public bool Exists(string name)
        {
            return m_internalList.ContainsKey(name);
        }

        public abstract CloudClientACE AddPrincipal(string name, bool fullControl, bool write, bool read, bool writeAcp, bool readAcp);

        public abstract CloudClientACE AddPrincipal(ACLPrincipal principal, bool fullControl, bool write, bool read, bool writeAcp, bool readAcp);

        public abstract void RemovePrincipal(string principalID);

        public virtual void SubstituteOwner()
        {
        }

        public abstract void Save();

        public virtual CloudClientACE Find(string id)
        {
            CloudClientACE ace;
            return m_internalList.TryGetValue(id, out ace) ? ace : null;
        }

        public virtual void Add(CloudClientACE ace)
        {
            // A second entry with the same principal name makes Dictionary.Add throw, and so does
            // a null name.
            m_internalList.Add(ace.Principal.Name, ace);
        }

        public virtual void Clear()
        {
            m_internalList.Clear();
        }

        public virtual IEnumerator<CloudClientACE> GetEnumerator()
        {
            return m_internalList.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// A detached copy of an access list, to be applied to another item; it is saved nowhere.
    /// IsDefault: it grants nothing beyond its owner's rights.
    /// </summary>
    public class FakeCloudClientACL : CloudClientACL
    {
        private object owner;

        public static FakeCloudClientACL Clone(CloudClientACL source)
        {
            // A null source gives null. The owner object is shared, and each entry is cloned.
            if (source == null)
                return null;
            FakeCloudClientACL copy = new FakeCloudClientACL();
            copy.owner = source.GetOwner();
            foreach (CloudClientACE ace in source)
                copy.Add(ace.Clone());
            return copy;
        }

        public bool IsDefault
        {
            get
            {
                ACLPrincipal ownerPrincipal = owner as ACLPrincipal;
                foreach (CloudClientACE ace in m_internalList.Values)
                {
                    // Entries of the owner never count. When the owner is not an ACLPrincipal, no
                    // entry is the owner. An entry with no right set does not count either, so an
                    // empty list is default.
                    bool isOwner = ownerPrincipal != null && ace.Principal != null && ace.Principal.ID == ownerPrincipal.ID;
                    if (!isOwner && (ace.FullControl || ace.Write || ace.Read || ace.WriteACP || ace.ReadACP))
                        return false;
                }
                return true;
            }
        }

        public override object GetOwner()
        {
            return owner;
        }

        public override CloudClientACE AddPrincipal(string name, bool fullControl, bool write, bool read, bool writeAcp, bool readAcp)
        {
            return AddPrincipal(PrincipalFactory.GetUserInfo(name, false), fullControl, write, read, writeAcp, readAcp);
        }

        public override CloudClientACE AddPrincipal(ACLPrincipal principal, bool fullControl, bool write, bool read, bool writeAcp, bool readAcp)
        {
            CloudClientACE ace = new CloudClientACE(principal);
            ace.FullControl = fullControl;
            ace.Write = write;
            ace.Read = read;
            ace.WriteACP = writeAcp;
            ace.ReadACP = readAcp;
            Add(ace);
            return ace;
        }

        public override void RemovePrincipal(string principalID)
        {
            m_internalList.Remove(principalID);
        }

        /// <summary>
        /// Nothing is saved; this list stays detached.
        /// </summary>
        public override void Save()
        {
        }
    }

    /// <summary>Makes the principal a user names: an e-mail address names a customer by e-mail, anything else a user id.</summary>
    public static class PrincipalFactory
    {
        public static ACLPrincipal GetUserInfo(string name, bool isGroup)
        {
            // Any name holding "@" counts as an e-mail address, but a group name never does.
            // Otherwise the name serves as both ID and name.
            if (!isGroup && name != null && name.Contains("@"))
                return new AmazonCustomerByEmail(name);
            return new ACLPrincipal(name, name, isGroup);
        }
    }
}
