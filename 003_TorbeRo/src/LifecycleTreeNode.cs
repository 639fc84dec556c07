using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TorbeRo.Client;
using TorbeRo.Client.S3;
using TorbeRo.S3Client.Data;

/// <summary>
/// A folder of a bucket in the archive-to-Glacier tree. Checked (state 1) means an enabled rule
/// moves the objects under the folder's key prefix to Glacier; state 2 means such a rule exists
/// for a folder below. Rules under a folder whose children are not loaded yet stay with the node
/// and are exported unchanged.
/// </summary>
class LifecycleTreeNode : TreeNode
{
    protected CloudFolder m_folder;
    protected string m_prefix = String.Empty;
    protected LifecycleRule m_ownRule;
    protected readonly List<LifecycleRule> m_pendingRules = new List<LifecycleRule>();
    protected bool m_showCustomPaths;

    /// <summary>True for a move-to-Glacier rule: enabled and with a transition.</summary>
    protected static bool IsMoveRule(LifecycleRule rule)
    {
        return rule.Enabled && rule.Transition != null;
    }

    /// <summary>The key prefix of a bucket folder, ending with "/" ("" for the bucket).</summary>
    protected static string GetPrefix(CloudFolder folder)
    {
        return folder is S3Folder ? ((S3Folder)folder).Prefix : String.Empty;
    }

    /// <summary>Sets the folder the node shows; the node gets a placeholder child until expanded.</summary>
    protected void SetFolder(CloudFolder folder, string prefix, int imageIndex)
    {
        m_folder = folder;
        m_prefix = prefix ?? String.Empty;
        Tag = folder;
        ImageIndex = imageIndex;
        SelectedImageIndex = imageIndex;
        Nodes.Add(new TreeNode(TorbeRo.Backup.Console.Properties.Resources.strRetrievingData));
    }

    /// <summary>Takes the rules at or below this node's prefix: a move rule for the prefix itself checks the node.</summary>
    protected void TakeRules(List<LifecycleRule> rules)
    {
        for (int i = rules.Count - 1; i >= 0; i--)
        {
            LifecycleRule rule = rules[i];
            if (rule.Prefix == null || !rule.Prefix.StartsWith(m_prefix, StringComparison.Ordinal))
                continue;
            if (m_ownRule == null && IsMoveRule(rule) && String.Equals(rule.Prefix, m_prefix, StringComparison.Ordinal))
                m_ownRule = rule;
            else
                m_pendingRules.Insert(0, rule);
            rules.RemoveAt(i);
        }
        UpdateState();
    }

    /// <summary>1 with its own rule, 2 with a rule below, else 0.</summary>
    protected void UpdateState()
    {
        if (m_ownRule != null)
        {
            StateImageIndex = 1;
            return;
        }
        bool below = m_pendingRules.Exists(IsMoveRule);
        foreach (TreeNode node in Nodes)
        {
            LifecycleTreeNode child = node as LifecycleTreeNode;
            if (child != null && child.StateImageIndex != 0)
                below = true;
        }
        StateImageIndex = below ? 2 : 0;
    }

    /// <summary>Loads the subfolders on the first expand and hands them the rules below them.</summary>
    public void OnAfterExpand(object sender, TreeViewEventArgs e)
    {
        if (Nodes.Count != 1 || Nodes[0].Tag != null || m_folder == null)
            return;

        Nodes.Clear();
        foreach (CloudFolder sub in m_folder.Folders)
        {
            var node = new LifecycleTreeNode();
            node.Text = sub.FolderName.TrimEnd('/');
            node.m_showCustomPaths = m_showCustomPaths;
            node.SetFolder(sub, GetPrefix(sub), IconProviderFolderIndex);
            node.TakeRules(m_pendingRules);
            Nodes.Add(node);
        }

        // Move rules for prefixes with no folder (custom paths) are shown as their own nodes when
        // asked for; otherwise they stay here and are exported unchanged.
        if (m_showCustomPaths)
        {
            for (int i = m_pendingRules.Count - 1; i >= 0; i--)
            {
                if (!IsMoveRule(m_pendingRules[i]))
                    continue;
                var node = new LifecycleTreeNode();
                node.Text = m_pendingRules[i].Prefix;
                node.m_prefix = m_pendingRules[i].Prefix;
                node.m_ownRule = m_pendingRules[i];
                node.Tag = m_pendingRules[i];
                node.StateImageIndex = 1;
                Nodes.Add(node);
                m_pendingRules.RemoveAt(i);
            }
        }
        UpdateState();
    }

    private const int IconProviderFolderIndex = 0;

    /// <summary>
    /// Checks or unchecks the node. Checking adds a rule that moves the folder's objects to
    /// Glacier at once and drops the move rules below it, which it covers; unchecking removes the
    /// node's rule.
    /// </summary>
    public void ToggleState()
    {
        if (m_ownRule != null)
        {
            m_ownRule = null;
        }
        else
        {
            m_ownRule = new LifecycleRule { Enabled = true, Prefix = m_prefix, Transition = new LifecycleTransition(0, null) };
            ClearMoveRulesBelow();
        }
        UpdateState();
        for (LifecycleTreeNode parent = Parent as LifecycleTreeNode; parent != null; parent = parent.Parent as LifecycleTreeNode)
            parent.UpdateState();
    }

    private void ClearMoveRulesBelow()
    {
        m_pendingRules.RemoveAll(IsMoveRule);
        foreach (TreeNode node in Nodes)
        {
            LifecycleTreeNode child = node as LifecycleTreeNode;
            if (child == null)
                continue;
            if (child.m_ownRule != null && IsMoveRule(child.m_ownRule))
                child.m_ownRule = null;
            child.ClearMoveRulesBelow();
            child.UpdateState();
        }
    }

    /// <summary>The rules of this node and of all below it, as they are to be saved.</summary>
    public virtual List<LifecycleRule> GetExportedLifecycleConfigurations()
    {
        var rules = new List<LifecycleRule>();
        if (m_ownRule != null)
            rules.Add(m_ownRule);
        rules.AddRange(m_pendingRules);
        foreach (TreeNode node in Nodes)
        {
            LifecycleTreeNode child = node as LifecycleTreeNode;
            if (child != null)
                rules.AddRange(child.GetExportedLifecycleConfigurations());
        }
        return rules;
    }
}
