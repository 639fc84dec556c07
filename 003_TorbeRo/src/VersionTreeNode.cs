/*
 * Tree node for one backup version in a restore plan tree. It claims the plan entries that match
 * its path and modify date, and hands selection over to its parent. Its state-propagation
 * overrides are empty, so no state moves up or down from this node.
 */
#region

using System;
using System.Windows.Forms;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Tree;
using TorbeRo.Base;

#endregion

public class VersionTreeNode : RestorePlanTreeNode
{
	
	private BackupVersion version;

	public BackupVersion Version
	{
		get
		{
			return this.version;
		}
		set
		{
			this.version = value;
			Text = this.version.A().ToShortDateString() + ' ' + this.version.A().ToShortTimeString();
			ImageIndex = 0;
			SelectedImageIndex = ImageIndex;

			// restoreContext is taken from the assigned version, so it is refreshed on every
			// change of Version.
			restoreContext = ((BackupEntity)value).b();
		}
	}

	public override BackupEntity GetNodeInfo()
	{
		return Version;
	}

	public override void FilterPlanVersions(ref PlanVersions versions)
	{
		var matched = new PlanVersions();
		foreach (VersionInfo version in versions)
		{
			// An entry matches when its path begins with this node's path, ignoring case, and its
			// modify date equals the version's UTC modify date. Each match sets this node's state
			// to 1.
			if (version.Path.StartsWith(GetNodeInfo().A(), StringComparison.InvariantCultureIgnoreCase))
			{
				if (version.ModifyDate.Equals(Version.ModifyDateUTC))
				{
					base.SetState(1);
					matched.Add(version);
				}
			}
		}

		// Matches are removed only after the scan so the collection is not changed while foreach
		// is walking it.
		foreach (VersionInfo versionInfo in matched)
		{
			versions.Remove(versionInfo);
		}
	}
	
	public override void ToggleSelection()
	{
		((VersionTreeView) Parent).SelectVersion(this);
	}

	public override void SetStateRecursive(int state)
	{
	}

	public override void UpdateParentState()
	{
	}

	public override void MarkAncestorsPartial()
	{
	}
}
