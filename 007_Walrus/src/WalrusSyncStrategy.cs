/*
 * Wraps a command's execution so that a copy between two Walrus accounts with different
 * credentials can read the source object. Before execution, GrantAccess may ask subscribers for
 * consent through a static confirmation event shared by all instances. It then grants the
 * destination's principal permissions on the source bucket and object and points the source item
 * at the destination settings. After base execution, RestoreAccess restores the source settings
 * and, when it was changed, the original object ACL.
 */
using TorbeRo.Base;
using TorbeRo.Base.Data;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Client;
using TorbeRo.Client.Command;
using TorbeRo.Client.Command.Strategy;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;
using TorbeRo.ShortUrl.Api;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Web;
using TorbeRo.WalrusClient.Properties;
using TorbeRo.Base.Collections;

public class WalrusSyncStrategy : CommandStrategyBase
{
    /// <summary>
    /// Static, so every instance raises the same subscribers; a subscriber answers by setting the
    /// response on the UserChoice it receives.
    /// </summary>
    private static CompletionHandler confirmationHandlers;
    /// <summary>
    /// Set only after the source settings were swapped; RestoreAccess does nothing while it is
    /// false.
    /// </summary>
    private bool accessGranted;
    private ConfigurableCommand command;
    private TorbeRo.Client.Options.Settings originalSettings;
    private string bucketName;
    private string objectKey;
    /// <summary>
    /// Object ACL as it was before the grant; it stays null when the principal already had the
    /// permission, so nothing is written back.
    /// </summary>
    private AclContainer originalObjectAcl;
    private string versionId;
    /// <summary>
    /// Execute never resets it, so after a YesToAll answer or with server-side copy enabled, later
    /// executions on this instance skip the prompt.
    /// </summary>
    private bool grantWithoutAsking;
    public WalrusSyncStrategy() { this.grantWithoutAsking = false; this.accessGranted = false; this.originalObjectAcl = null; }
    /// <summary>
    /// Compare-and-swap loop that retries until no other thread changed the handler list between
    /// the read and the swap.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    private static void AddHandler(CompletionHandler handler)
    {
        CompletionHandler current = WalrusSyncStrategy.confirmationHandlers;
        CompletionHandler expected;
        do
        {
            expected = current;
            CompletionHandler combined = (CompletionHandler)global::System.Delegate.Combine(expected, handler);
            current = global::System.Threading.Interlocked.CompareExchange(ref WalrusSyncStrategy.confirmationHandlers, combined, expected);
        } while ((object)current != (object)expected);
    }
    [System.Runtime.CompilerServices.SpecialName]
    private static void RemoveHandler(CompletionHandler handler)
    {
        CompletionHandler current = WalrusSyncStrategy.confirmationHandlers;
        CompletionHandler expected;
        do
        {
            expected = current;
            CompletionHandler reduced = (CompletionHandler)global::System.Delegate.Remove(expected, handler);
            current = global::System.Threading.Interlocked.CompareExchange(ref WalrusSyncStrategy.confirmationHandlers, reduced, expected);
        } while ((object)current != (object)expected);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static void Subscribe(CompletionHandler handler)
    {
        WalrusSyncStrategy.AddHandler(handler);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static void Unsubscribe(CompletionHandler handler)
    {
        WalrusSyncStrategy.RemoveHandler(handler);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal TorbeRo.Client.Options.Settings GetSettings()
    {
        return this.originalSettings;
    }
    /// <summary>
    /// With no subscribers the choice keeps its initial response.
    /// </summary>
    private static void RaiseConfirmation(ActionContext context, UserChoice choice)
    {
        if (WalrusSyncStrategy.confirmationHandlers != null)
        {
            WalrusSyncStrategy.confirmationHandlers(context, choice);
        }
    }
    /// <summary>
    /// Resets the per-run fields and takes the version id when the source is a single file.
    /// </summary>
    public override void Execute(ConfigurableCommand cmd, TorbeRo.Client.Command.Strategy.StrategyMethod<ConfigurableCommand> method)
    {
        WalrusFileItem file = cmd.GetSource() as WalrusFileItem;
        this.versionId = null;
        this.accessGranted = false;
        this.originalObjectAcl = null;
        if (file != null)
        {
            this.versionId = file.GetVersion();
        }
        this.command = cmd;
        // GrantAccess runs before the try, so an exception in it skips both base.Execute and
        // RestoreAccess.
        this.GrantAccess();
        try
        {
            base.Execute(cmd, method);
        }
        finally
        {
            // Runs even when base.Execute throws, so the source item gets its own settings back.
            this.RestoreAccess();
        }
    }
    private void GrantAccess()
    {
        // No grant is made unless both ends exist, both use Walrus settings and their credentials
        // differ.
        if (this.command.GetDestination() == null || this.command.GetSource() == null)
        {
            this.accessGranted = false;
            return;
        }
        WalrusSettings sourceSettings = this.command.GetSource().GetSettings() as TorbeRo.Client.Options.WalrusSettings;
        if (sourceSettings == null)
        {
            this.accessGranted = false;
            return;
        }
        WalrusSettings destinationSettings = ((ItemBase)this.command.GetDestination()).GetSettings() as TorbeRo.Client.Options.WalrusSettings;
        if (destinationSettings == null)
        {
            this.accessGranted = false;
            return;
        }
        if (sourceSettings.CompareWalrusCredential(destinationSettings))
        {
            this.accessGranted = false;
            return;
        }
        WalrusFileItem sourceFile = this.command.GetSource() as WalrusFileItem;
        WalrusItem sourceItem = this.command.GetSource() as WalrusItem;
        // A file takes the bucket name from its parent folder; any other source must itself be a
        // Walrus item.
        this.bucketName = ((sourceFile != null ? ((WalrusItem)((ItemBase)sourceFile).ParentItem).GetBucketName() : sourceItem.GetBucketName()));
        // The default answer is NO, so without a subscriber that changes it, access is granted
        // only when grantWithoutAsking is already set.
        UserChoice choice = new UserChoice(TorbeRo.Client.Command.UserResponse.NO);
        this.grantWithoutAsking |= AppConfiguration.GetInstance().GetOptions().CopyMoveOptions.IsServerSideCopy();
        try
        {
            this.command.GetSource().EnsureAcl();
        }
        catch
        {
        }
        if (!this.grantWithoutAsking)
        {
            WalrusSyncStrategy.RaiseConfirmation((ActionContext)this.command, choice);
            this.grantWithoutAsking |= (TorbeRo.Client.Command.UserResponse.YesToAll == choice.GetResponse());
        }
        if (this.grantWithoutAsking || choice.GetResponse() == TorbeRo.Client.Command.UserResponse.YES)
        {
            WalrusItem parentItem = this.command.GetSource().GetParent() as WalrusItem;
            ACLPrincipal principal = ClientFactory.CreateStorage(destinationSettings).GetCurrentPrincipal();
            // Becomes true when either the source's parent bucket or the destination bucket is
            // external or allows public access; failures of the public-access checks are ignored.
            bool external = false;
            if (parentItem != null)
            {
                external |= (parentItem.GetItemData().IsExternalBucket());
                try
                {
                    external |= (parentItem.GetItemData().IsPublicAccess());
                }
                catch (Exception)
                {
                }
            }
            {
                WalrusItem destinationBucket = this.command.GetDestination().GetBucketItem() as WalrusItem;
                WalrusItem destinationData;
                if (destinationBucket != null)
                {
                    destinationData = destinationBucket.GetItemData();
                    external |= destinationData.IsExternalBucket();
                    try
                    {
                        external |= (destinationBucket.GetItemData().IsPublicAccess());
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            AclStorage objectAclStorage = ClientFactory.CreateStorage(destinationSettings, external);
            AclStorage sourceStorage = ClientFactory.CreateStorage(sourceSettings, external);
            AclStorage destinationStorage = ClientFactory.CreateStorage(destinationSettings, external);
            AclContainer acl;
            ReadOnlyList<string> permissions;
            acl = null;
            permissions = null;
            // The bucket ACL is read with source credentials first and with destination
            // credentials on failure; a failure there leaves GrantAccess with an exception.
            try
            {
                acl = sourceStorage.GetBucketAcl(this.bucketName);
            }
            catch (Exception)
            {
                acl = destinationStorage.GetBucketAcl(this.bucketName);
            }
            // Permissions are read once, so both checks test the list as it was before the first
            // change, and each missing permission writes the whole ACL again.
            permissions = acl.GetPermissions(principal);
            if (!permissions.Contains(StringTables.StringTable.Text3()))
            {
                acl.AddPermission(principal, StringTables.StringTable.Text3());
                try
                {
                    sourceStorage.SetBucketAcl(this.bucketName, acl);
                }
                catch (Exception)
                {
                    destinationStorage.SetBucketAcl(this.bucketName, acl);
                }
            }
            if (!permissions.Contains(StringTables.StringTable.Text2()))
            {
                acl.AddPermission(principal, StringTables.StringTable.Text2());
                try
                {
                    sourceStorage.SetBucketAcl(this.bucketName, acl);
                }
                catch (Exception)
                {
                    destinationStorage.SetBucketAcl(this.bucketName, acl);
                }
            }
            this.objectKey = this.command.GetSource().GetPath();
            // These exits leave accessGranted false after the bucket grants above; RestoreAccess
            // never restores the bucket ACL in any case.
            if (TorbeRo.Client.IO.ObjectType.root == this.command.GetSource().GetObjectType())
            {
                this.accessGranted = false;
                return;
            }
            if (false == this.command.GetSource().Exists())
            {
                this.accessGranted = false;
                return;
            }
            // Folder sources address their object under the trimmed path plus the StringTable
            // separator.
            if (TorbeRo.Client.IO.ObjectType.folder == this.command.GetSource().GetObjectType())
            {
                this.objectKey = this.objectKey.TrimEnd('/') + StringTables.StringTable.Text47();
            }
            // The object ACL is read with destination credentials first; on failure the source
            // client is used and stays the one for this read.
            try
            {
                acl = objectAclStorage.GetObjectAcl(this.bucketName, this.objectKey, this.versionId);
            }
            catch (Exception)
            {
                objectAclStorage = ClientFactory.CreateStorage(sourceSettings, external);
                acl = objectAclStorage.GetObjectAcl(this.bucketName, this.objectKey, this.versionId);
            }
            permissions = acl.GetPermissions(principal);
            // The untouched ACL is saved before editing so that RestoreAccess can write it back.
            if (!permissions.Contains(StringTables.StringTable.Text3()))
            {
                try
                {
                    this.originalObjectAcl = sourceStorage.GetObjectAcl(this.bucketName, this.objectKey, this.versionId);
                }
                catch (Exception)
                {
                    this.originalObjectAcl = destinationStorage.GetObjectAcl(this.bucketName, this.objectKey, this.versionId);
                }
                acl.AddPermission(principal, StringTables.StringTable.Text3());
                try
                {
                    sourceStorage.SetObjectAcl(this.bucketName, this.objectKey, this.versionId, acl);
                }
                catch (Exception)
                {
                    destinationStorage.SetObjectAcl(this.bucketName, this.objectKey, this.versionId, acl);
                }
            }
            // The source item now works with the destination's settings until RestoreAccess puts
            // the saved clone back.
            this.originalSettings = new TorbeRo.Client.Options.WalrusSettings();
            this.originalSettings = this.command.GetSource().GetSettings().Clone();
            this.command.GetSource().SetSettings(((ItemBase)this.command.GetDestination()).GetSettings());
            this.accessGranted = true;
        }
    }
    /// <summary>
    /// Undoes GrantAccess only when the settings were swapped; bucket permissions are left as
    /// granted.
    /// </summary>
    private void RestoreAccess()
    {
        if (!this.accessGranted)
        {
            return;
        }
        // Settings are restored first, so the ACL write below uses source credentials and falls
        // back to destination credentials.
        this.command.GetSource().SetSettings(this.GetSettings());
        // Search commands get their settings back but keep the widened object ACL.
        if (TorbeRo.Client.Command.CommandType.Search == this.command.GetCommandType())
        {
            return;
        }
        if (this.originalObjectAcl != null)
        {
            AclStorage storage = ClientFactory.CreateStorage(this.command.GetSource().GetSettings());
            // Any failure while restoring the object ACL is swallowed so that Execute's own
            // outcome is not replaced.
            try
            {
                try
                {
                    storage.SetObjectAcl(this.bucketName, this.objectKey, this.versionId, this.originalObjectAcl);
                }
                catch (Exception)
                {
                    storage = ClientFactory.CreateStorage(((ItemBase)this.command.GetDestination()).GetSettings());
                    storage.SetObjectAcl(this.bucketName, this.objectKey, this.versionId, this.originalObjectAcl);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
