using System;
using System.Xml;

namespace TorbeRo.Base.Data
{
    /// <summary>The predefined groups and the bucket owner, where a principal is one of them.</summary>
    public enum PrincipalType
    {
        AllUsers = 1,
        AuthenticatedUsers,
        IncludeLogging,
        BucketOwner,
    }

    /// <summary>
    /// Someone an access list names: a user (by canonical id) or a group (by its URI, kept as the
    /// id). Two principals are the same when their ids are.
    /// </summary>
    public class ACLPrincipal
    {
        private const string IdElement = "ID";
        private const string NameElement = "DisplayName";
        private const string UriElement = "URI";
        private const string EmailElement = "EmailAddress";

        private readonly string id;
        private readonly string name;
        private readonly bool isGroup;
        private readonly string description;
        private readonly PrincipalType type;

        public ACLPrincipal(string id, string name, bool isGroup)
            : this(id, name, isGroup, null, default(PrincipalType))
        {
        }

        public ACLPrincipal(string id, string name, bool isGroup, PrincipalType type)
            : this(id, name, isGroup, null, type)
        {
        }

        public ACLPrincipal(string id, string name, bool isGroup, string description, PrincipalType type)
        {
            this.id = id;
            this.name = name;
            this.isGroup = isGroup;
            this.description = description;
            this.type = type;
        }

        public string ID
        {
            get { return id; }
        }

        public string Name
        {
            get { return name; }
        }

        public bool IsGroup
        {
            get { return isGroup; }
        }

        public string Description
        {
            get { return description; }
        }

        public PrincipalType Type
        {
            get { return type; }
        }

        /// <summary>
        /// Reads an Owner or Grantee element, the reader being on its start, up to its end tag
        /// (endElement). A grantee with a URI is a group; one with an e-mail address is an
        /// <see cref="AmazonCustomerByEmail"/>.
        /// </summary>
        public static ACLPrincipal Parse(XmlReader reader, string endElement)
        {
            string id = null, displayName = null, uri = null, email = null;
            if (!reader.IsEmptyElement)
            {
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        switch (reader.LocalName)
                        {
                            case IdElement: id = reader.ReadString(); break;
                            case NameElement: displayName = reader.ReadString(); break;
                            case UriElement: uri = reader.ReadString(); break;
                            case EmailElement: email = reader.ReadString(); break;
                        }
                    }
                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name == endElement)
                        break;
                }
            }
            if (uri != null)
                return new ACLPrincipal(uri, displayName ?? uri, true);
            if (email != null)
                return new AmazonCustomerByEmail(email);
            return new ACLPrincipal(id, displayName, false);
        }

        public override bool Equals(object obj)
        {
            ACLPrincipal other = obj as ACLPrincipal;
            return other != null && string.Equals(other.id, id, StringComparison.Ordinal);
        }

        public override int GetHashCode()
        {
            return id == null ? 0 : id.GetHashCode();
        }

        public override string ToString()
        {
            return name ?? id;
        }
    }

    /// <summary>A user named by e-mail address in a grant (the address is also its id).</summary>
    public class AmazonCustomerByEmail : ACLPrincipal
    {
        public AmazonCustomerByEmail(string emailAddress)
            : base(emailAddress, emailAddress, false)
        {
        }

        public string EmailAddress
        {
            get { return ID; }
        }
    }
}
