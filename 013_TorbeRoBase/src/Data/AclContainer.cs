using System;
using System.Collections.Generic;
using TorbeRo.Base.Collections;

namespace TorbeRo.Base.Data
{
    /// <summary>
    /// An access list: its owner (also named Principal) and the permissions granted to each
    /// principal, in the order they were first granted. AddAuthority takes a grant as the server
    /// sent it; AddPermission a grant made here, which the permission resolver must know.
    /// </summary>
    public class AclContainer
    {
        private readonly bool isIAMUser;
        private readonly Converter<string, string> resolver;
        private readonly List<ACLPrincipal> principals = new List<ACLPrincipal>();
        private readonly Dictionary<ACLPrincipal, List<string>> grants = new Dictionary<ACLPrincipal, List<string>>();
        private ACLPrincipal owner;

        public AclContainer(bool isIAMUser, ACLPrincipal owner, Converter<string, string> resolver)
        {
            this.isIAMUser = isIAMUser;
            this.owner = owner;
            this.resolver = resolver;
        }

        public bool IsIAMUser
        {
            get { return isIAMUser; }
        }

        public ACLPrincipal Owner
        {
            get { return owner; }
        }

        public ACLPrincipal Principal
        {
            get { return owner; }
        }

        /// <summary>The principals that hold at least one permission.</summary>
        public IEnumerable<ACLPrincipal> Authorities
        {
            get { return principals.ToArray(); }
        }

        public List<ACLPrincipal> ToList()
        {
            return new List<ACLPrincipal>(principals);
        }

        public IEnumerable<string> GetAuthorities(ACLPrincipal principal)
        {
            return GetPermissions(principal);
        }

        /// <summary>The permissions of a principal (none when it holds none).</summary>
        public ReadOnlyList<string> GetPermissions(ACLPrincipal principal)
        {
            List<string> list;
            return new ReadOnlyList<string>(principal != null && grants.TryGetValue(principal, out list) ? list : null);
        }

        public void AddAuthority(ACLPrincipal principal, string permission)
        {
            List<string> list;
            if (!grants.TryGetValue(principal, out list))
            {
                list = new List<string>();
                grants.Add(principal, list);
                principals.Add(principal);
            }
            if (!list.Contains(permission))
                list.Add(permission);
        }

        public void AddPermission(ACLPrincipal principal, string permission)
        {
            if (resolver != null && resolver(permission) == null)
                throw new ArgumentException(permission, "permission");
            AddAuthority(principal, permission);
        }

        /// <summary>Takes one permission from a principal; one left with none is dropped.</summary>
        public void RemoveAcl(ACLPrincipal principal, string permission)
        {
            List<string> list;
            if (!grants.TryGetValue(principal, out list))
                return;
            list.Remove(permission);
            if (list.Count == 0)
                RemoveAcl(principal);
        }

        /// <summary>Takes every permission from a principal.</summary>
        public void RemoveAcl(ACLPrincipal principal)
        {
            grants.Remove(principal);
            principals.Remove(principal);
        }

        /// <summary>
        /// Makes the user of this id the owner, keeping the owner's name; the old owner's
        /// permissions pass to the new one.
        /// </summary>
        public void SubstituteOwner(string userId)
        {
            if (owner != null && owner.ID == userId)
                return;
            ACLPrincipal newOwner = owner == null
                ? new ACLPrincipal(userId, userId, false)
                : new ACLPrincipal(userId, owner.Name, owner.IsGroup, owner.Description, owner.Type);
            if (owner != null)
            {
                foreach (string permission in GetPermissions(owner))
                    AddAuthority(newOwner, permission);
                RemoveAcl(owner);
            }
            owner = newOwner;
        }
    }
}
