/*
 * Prepares follow-up work for copy and move commands whose destination is a Walrus item. BuildAcl
 * picks the ACL the copied object should end up with and returns an AclSetCommand for the caller
 * to run after the copy, or null. MergeKeepHeaders combines the destination object's existing
 * headers with the command's own and stores the result on the command. Both read the destination's
 * current state and may set the exist state on the CopyParameters, so they belong before the copy.
 */
using TorbeRo.Base.Options;
using TorbeRo.Client;
using TorbeRo.Client.Command.Parameters;
using TorbeRo.Client.Options;
using TorbeRo.Client.Security;
using TorbeRo.WalrusClient.Properties;
using StringTables;
using HttpFileHeader = TorbeRo.Base.HttpUtil.HttpFileHeader;
using KeepHeadersType = TorbeRo.Base.HttpUtil.KeepHeadersType;

internal static class CommandHelper
{
	public static ActionContext BuildAcl(ConfigurableCommand command)
	{
		return BuildAcl(command, false);
	}

	/// <summary>
	/// Precedence: with KeepDestinationAcl set and the target already existing, the target's
	/// current ACL is kept; otherwise a WalrusFileItem source's ACL is copied; only if neither
	/// applied is a non-default parent ACL inherited. forceSourceAcl turns the first and last off
	/// and forces source copying.
	/// </summary>
	public static ActionContext BuildAcl(ConfigurableCommand command, bool forceSourceAcl)
	{
		ActionContext aclCommand = null;
		CopyParameters copyParameters = command.GetParameters() as CopyParameters ?? new CopyParameters();
		if (command.GetDestination() is WalrusItem)
		{
			TorbeRo.Base.Options.PermissionsInheritance permissionsInheritance = AppConfiguration.Instance.Options.CopyMoveOptions.PermissionsInheritance;
			bool flag;
			bool defaultToNewFolderOverride;
			bool inheritPermissions;
			if (forceSourceAcl)
			{
				flag = true;
				defaultToNewFolderOverride = false;
				inheritPermissions = false;
			}
			else
			{
				flag = AppConfiguration.Instance.Options.CopyMoveOptions.CopySourceAcl;
				defaultToNewFolderOverride = AppConfiguration.Instance.Options.CopyMoveOptions.KeepDestinationAcl;
				inheritPermissions = permissionsInheritance != 0;
			}
			ItemBase target = command.GetDestination();
			// For a file source the ACL targets the new child object, e.g. the child b.txt when
			// the new name is b.txt; otherwise it targets the destination itself.
			if (command.GetSource() is ItemSummary)
			{
				string key = string.IsNullOrEmpty(copyParameters.GetNewName()) ? command.GetSource().GetName() : copyParameters.GetNewName();
				target = command.GetDestination().CreateChildFile(key);
			}
			if (defaultToNewFolderOverride)
			{
				// Records whether the copy will overwrite; when the target exists its ACL is
				// cloned now, before the copy replaces it, so it can be reapplied afterwards.
				copyParameters.SetState((target.Exists() ? ExistState.OverwriteExisting : ExistState.LeaveExisting));
				if (copyParameters.GetState() == ExistState.OverwriteExisting)
				{
					aclCommand = new AclSetCommand(target, null);
					aclCommand.SetAclToApply(FakeCloudClientACL.Clone(target.GetClientAcl()));
					inheritPermissions = false;
				}
			}
			else if (flag && command.GetSource() is WalrusFileItem)
			{
				aclCommand = new AclSetCommand(target, null);
				aclCommand.SetAclToApply(FakeCloudClientACL.Clone(command.GetSource().GetClientAcl()));
				inheritPermissions = false;
			}
			if (inheritPermissions)
			{
				Folder parent = copyParameters.GetInheritFrom();
				// A file copied into an existing folder inherits from that folder rather than from
				// the InheritFrom folder.
				if (command.GetSource() is ItemSummary && command.GetDestination().Exists())
				{
					parent = command.GetDestination();
				}
				if (parent == null)
				{
					ErrorLogger.Warning(StringTable.Text294());
				}
				else if (parent is IUrlItem)
				{
					FakeCloudClientACL fakeCloudClientACL = FakeCloudClientACL.Clone(parent.GetClientAcl());
					if (!fakeCloudClientACL.IsDefault)
					{
						aclCommand = new AclSetCommand(target, null);
						aclCommand.SetAclToApply(fakeCloudClientACL);
					}
				}
			}
		}
		return aclCommand;
	}

	/// <summary>
	/// Under LeaveExisting the destination's headers win on conflicts; under KeepBoth the command's
	/// win and destination headers only fill gaps. Example: command Content-Type=a, destination
	/// Content-Type=b and Cache-Control=c gives b and c, or a and c respectively.
	/// </summary>
	public static void MergeKeepHeaders(ConfigurableCommand command)
	{
		KeepHeadersType keepHeadersType;
		// No headers or the SDK default mode defers to the KeepBothHeaders option.
		if (command.GetHeaders() == null || command.GetHeaders().GetKeepMode() == KeepHeadersType.SDKDefault)
		{
			keepHeadersType = ((!AppConfiguration.Instance.Options.CopyMoveOptions.KeepBothHeaders) ? KeepHeadersType.LeaveExisting : KeepHeadersType.KeepBoth);
		}
		else
		{
			keepHeadersType = command.GetHeaders().GetKeepMode();
		}
		if (keepHeadersType == KeepHeadersType.LeaveExisting || keepHeadersType == KeepHeadersType.KeepBoth)
		{
			if (command.GetDestination() is WalrusItem && command.GetSource() is ItemSummary)
			{
				CopyParameters copyParameters = command.GetParameters() as CopyParameters ?? new CopyParameters();
				string key = string.IsNullOrEmpty(copyParameters.GetNewName()) ? command.GetSource().GetName() : copyParameters.GetNewName();
				WalrusFileItem fileItem = (WalrusFileItem)command.GetDestination().CreateChildFile(key);
				if (copyParameters.GetState() == ExistState.DefAppType)
				{
					copyParameters.SetState((fileItem.Exists() ? ExistState.OverwriteExisting : ExistState.LeaveExisting));
				}
				if (copyParameters.GetState() == ExistState.OverwriteExisting)
				{
					// With no headers of its own the command simply adopts all destination
					// headers.
					if (command.GetHeaders() == null)
					{
						command.SetHeaders(new HeaderCollection(fileItem.Headers, keepHeadersType));
						return;
					}
					foreach (HttpFileHeader value in fileItem.Headers.Values)
					{
						if (!command.GetHeaders().ContainsKey(value.Name))
						{
							command.GetHeaders().Add(value.Name, value);
						}
						else if (keepHeadersType == KeepHeadersType.LeaveExisting)
						{
							command.GetHeaders()[value.Name] = value;
						}
					}
				}
			}
		}
	}

	// The commands' names for the steps above.
	public static ActionContext CreateContext(ConfigurableCommand command) { return BuildAcl(command); }

	public static ActionContext BeginAction(ConfigurableCommand command, bool forceSourceAcl) { return BuildAcl(command, forceSourceAcl); }

	public static void Prepare(ConfigurableCommand command) { MergeKeepHeaders(command); }

	public static void ApplySettings(ConfigurableCommand command) { MergeKeepHeaders(command); }
}
