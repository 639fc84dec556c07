/*
 * Shared constant strings and principal definitions for the ACL code: the default ACL key and
 * header names, the predefined group principals, permission names and keys, and the request keys
 * for bucket and object sub-resources. Every string comes from a StringTable accessor when the
 * nested class is first used, so the values are fixed for the whole run. The nested classes have
 * no methods; other code reads their fields directly, for example AclEditor adds the three group
 * principals to every list it builds.
 */
using System.Collections.Generic;
using TorbeRo.Base.Data;
using TorbeRo.WalrusClient.Properties;
using StringTables;

public static class AclConstants
{
    public static string DefaultAclKey = StringTable.Text6();
    public static readonly string AclHeaderName = StringTable.Text7();
    public static readonly string AclOwnerName = StringTable.Text8();

    public static class WellKnownPrincipals
    {
        
        #region predefined groups

        /// <summary>
        /// The third constructor argument is the group flag; AclEditor passes a principal's IsGroup
        /// value in that position. The three groups carry a display name, a description and a
        /// PrincipalType.
        /// </summary>
        public static readonly ACLPrincipal AllUsers = 
            new ACLPrincipal(StringTable.Text9(), Resources.strAllUsers, true, Resources.strAllUsersDescription, PrincipalType.AllUsers);

        public static readonly ACLPrincipal AuthenticatedUsers = 
            new ACLPrincipal(StringTable.Text10(), Resources.strAuthenticatedUsers, true,
                Resources.strAuthenticatedUsersDescription, PrincipalType.AuthenticatedUsers);

        public static readonly ACLPrincipal LogDelivery = 
            new ACLPrincipal(StringTable.Text11(), Resources.strLogDelivery, true, Resources.strLogDeliveryDescription, PrincipalType.IncludeLogging);
        
        /// <summary>
        /// Unlike the three groups, the anonymous user is built with the short three-argument
        /// constructor, so it has no description or PrincipalType and its group flag is false.
        /// </summary>
        public static readonly ACLPrincipal AnonymousUser = 
            new ACLPrincipal(StringTable.Text12(), StringTable.Text13(), false);
        
        /// <summary>
        /// Static readonly fields are initialized in textual order, so this array must stay below
        /// the four principals it lists; moved above them, it would capture four nulls.
        /// </summary>
        public static readonly IEnumerable<ACLPrincipal> AllPrincipals = new[] { AllUsers, AuthenticatedUsers, LogDelivery, AnonymousUser };

        #endregion
    }

    public static class AclPermissionNames
    {
        public static readonly string ReadPermissionName = StringTable.Text14();
        public static readonly string ReadHeader = StringTable.Text15();
        public static readonly string WritePermissionName = StringTable.Text16();
        public static readonly string WriteHeader = StringTable.Text17();
        public static readonly string FullControlName = StringTable.Text18();
        /// <summary>
        /// Holds five entries that mix permission names with their header strings. Like
        /// AllPrincipals, it depends on its source fields being declared above it.
        /// </summary>
        public static readonly IEnumerable<string> AllPermissionNames = new[] { ReadPermissionName, ReadHeader, WritePermissionName, WriteHeader, FullControlName };
    }
    
    public static class PermissionKeys
    {
        #region Permissions

        /// <summary>
        /// AclEditor does not read these fields; it uses the StringTable accessors directly when it
        /// checks and grants rights.
        /// </summary>
        public static readonly string FullControlPermission = StringTable.Text3();
        public static readonly string ReadPermission = StringTable.Text2();
        public static readonly string WritePermission = StringTable.Text5();
        public static readonly string ReadAcpPermission = StringTable.Text4();
        public static readonly string WriteAcpPermission = StringTable.Text1();
        #endregion
    }

    public static class ResourceHeaderNames
    {
        public static readonly string BucketAclKey = StringTable.Text19();
        public static readonly string BucketLoggingKey = StringTable.Text20();
        public static readonly string BucketPolicyKey = StringTable.Text21();
        public static readonly string BucketVersioningKey = StringTable.Text22();
        public static readonly string BucketWebsiteKey = StringTable.Text23();
        public static readonly string BucketRequestPaymentKey = StringTable.Text24();
        public static readonly string BucketLifecycleKey = StringTable.Text25();
        public static readonly string BucketTaggingKey = StringTable.Text26();
        public static readonly string BucketCorsKey = StringTable.Text27();
        public static readonly string BucketReplicationKey = StringTable.Text28();
        public static readonly string ObjectAclKey = StringTable.Text29();
        public static readonly string ObjectTaggingKey = StringTable.Text30();
        public static readonly string ObjectLockKey = StringTable.Text31();
        public static readonly string ObjectRetentionKey = StringTable.Text32();
        /// <summary>
        /// Both locked keys are formed by appending a suffix to BucketRequestPaymentKey. They rely
        /// on that field being initialized first, which holds because it is declared earlier in the
        /// class.
        /// </summary>
        public static readonly string BucketLockedKey = string.Concat(BucketRequestPaymentKey, StringTable.Text33());
        public static readonly string BucketLockedKeyAlt = string.Concat(BucketRequestPaymentKey, StringTable.Text34());
    }
}
