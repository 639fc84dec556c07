/*
 * Wizard step that lets the user pick cloud buckets, folders and files to back up from a tri-state
 * tree. Setting a different connection marks the tree stale; Fill then loads the root buckets on a
 * BackgroundWorker. On completion it creates one BucketTreeNode per bucket and hands each the
 * stored selected and excluded paths under it. Clicks on a state image or the space key toggle
 * nodes, and reading SelectedItems walks the tree to rebuild both lists. The image list joins the
 * IconProvider images with the BrowserTree images, and the count of the first set is published for
 * icon indexing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Console.Wizard.Base;
using TorbeRo.Wizard;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine;
using System.Diagnostics.CodeAnalysis;
using TorbeRo.Client.IO;
using Bucket = TorbeRo.Client.CloudFolder;

namespace TorbeRo.Backup.Console.Wizard.CloudBackup
{
    [Obfuscation]
    public class CloudBackupSource : WizardStep
    {
        private BaseConnection m_cloudConnection;
        private PlanItems m_selectedItems = new PlanItems();
        private PlanItems m_excludedItems = new PlanItems();
        /// <summary>
        /// Stays false until a root load succeeds, so Fill reloads after a failure, a new
        /// connection or a refresh.
        /// </summary>
        private bool m_isTreeViewFilled;

        private IContainer components;
        private TreeView treeView;
        private Panel bottomPanel;
        private LinkLabel lnkShowLegend;
        private BackgroundWorker backgroundLoadBuckets;
        private LinkLabel lnkRefresh;

        #region Properties

        /// <summary>
        /// A connection equal to the current one is ignored, so the loaded tree and its check
        /// states survive.
        /// </summary>
        public BaseConnection CloudConnection
        {
            set
            {
                if (m_cloudConnection != null && m_cloudConnection.Equals(value))
                    return;

                m_cloudConnection = value;
                m_isTreeViewFilled = false;
            }
        }

        /// <summary>
        /// Rebuilds the selections from the tree and, as a side effect, replaces m_excludedItems
        /// with the exclusions found there, so read this property before ExcludedItems. The roots
        /// are walked with addSelected true and addExcluded false.
        /// </summary>
        public PlanItems SelectedItems
        {
            get
            {
                PlanItems selected = new PlanItems();
                m_excludedItems = new PlanItems();
                foreach (StorageTreeNode item in treeView.Nodes)
                {
                    selected.AddRange(item.CollectItems(ref m_excludedItems, true, false));
                }
                
                return selected; 
            }
            // Copies into a fresh list, and null or empty leaves no selections; the stored list is
            // read only when buckets load, so it shapes the next load, not the current tree.
            set
            {
                m_selectedItems = new PlanItems();
                if (value == null)
                    return;
                if(value.Count < 1)
                    return;

                foreach (PlanItem item in value)
                {
                    m_selectedItems.Add(item);
                }
            }
        }

        public PlanItems ExcludedItems
        {
            // Returns the list last built by the SelectedItems getter or given to this setter.
            get { return m_excludedItems; }
            set
            {
                m_excludedItems = new PlanItems();
                if (value == null)
                    return;
                if (value.Count < 1)
                    return;

                foreach (PlanItem item in value)
                {
                    m_excludedItems.Add(item);
                }
            }
        }

        /// <summary>
        /// Number of IconProvider tree images, set in each constructor. Because it is static, every
        /// StorageTreeNode offsets its icons by the count from the most recently built instance.
        /// </summary>
        public static int CountOfTreeImages;

        /// <summary>
        /// Valid when any root node is checked or partly selected; deeper nodes are not inspected.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                foreach (TreeNode item in treeView.Nodes)
                {
                    if (item.StateImageIndex != (int)CheckState.Unchecked)
                        return true;
                }
                return false;
            }
        }

        #endregion

        #region Constructors

        public CloudBackupSource()
        {
            InitializeComponent();

            // The IconProvider images stay at the front so their indexes keep working, and the
            // appended images are addressed as CountOfTreeImages plus an offset.
            ImageList treeImages = IconProvider.GetTreeImages();
            CountOfTreeImages = treeImages.Images.Count;
            foreach (Image image in TorbeRo.Shared.Controls.BrowserTree.GetTreeImages().Images)
            {
                treeImages.Images.Add(image);
            }

            treeView.ImageList = treeImages; 
            treeView.StateImageList = IconProvider.GetStateImages();
        }

        #endregion

        /// <summary>
        /// Does nothing if the tree is current or a load is already running; the refresh link stays
        /// disabled until a load succeeds.
        /// </summary>
        public void Fill()
        {
            if (m_isTreeViewFilled)
                return;

            if(backgroundLoadBuckets.IsBusy)
                return;

            lnkRefresh.Enabled = false;

            treeView.Nodes.Clear();
            treeView.Nodes.Add(StorageTreeNode.CreateLoadingNode());

            backgroundLoadBuckets.RunWorkerAsync();
        }

        #region treeView events

        private void treeView_AfterExpand(object sender, TreeViewEventArgs e)
        {
            ((StorageTreeNode)e.Node).HandleAfterExpand(sender, e);
        }

        private void treeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Node == null)
                return;

            // A node toggles only when the hit lands on its state image, and the Tag check skips
            // the placeholder.
            TreeViewHitTestInfo hitTest = treeView.HitTest(e.Location);
            if (hitTest.Location == TreeViewHitTestLocations.StateImage && e.Node.Tag != null)
            {
                ((StorageTreeNode)e.Node).ToggleState();

                OnChanged();
            }
        }

        private void treeView_KeyDown(object sender, KeyEventArgs e)
        {
            // ToggleState itself ignores the placeholder, so no Tag check is needed here.
            if (treeView.SelectedNode != null && e.KeyCode == Keys.Space)
            {
                ((StorageTreeNode)treeView.SelectedNode).ToggleState();
                OnChanged();
            }
        }

        #endregion

        #region backgroundLoadBuckets

        private void backgroundLoadBuckets_DoWork(object sender, DoWorkEventArgs e)
        {
            // Exceptions here are not caught, so BackgroundWorker passes them to the completion
            // handler in e.Error.
            StartupInitializer.Initialize();

            var server = m_cloudConnection.GetServer();
            e.Result = server.GetRootBuckets().GetItems();
        }

        private void backgroundLoadBuckets_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
                return;

            treeView.Nodes.Clear();

            // The tree is left empty and m_isTreeViewFilled stays false, so the next Fill tries
            // again.
            if (e.Error != null)
            {
                Log.ErrorWithException("Load buckets error", e.Error);

                //display error
                ErrorForm.ShowErrorFormWithoutLog(this, e.Error.Message, e.Error);
                return;
            }

            // The Extract calls consume these clones, which keeps the stored lists intact for a
            // later reload.
            PlanItems currentSelected = (PlanItems)m_selectedItems.Clone();
            PlanItems currentExcluded = (PlanItems)m_excludedItems.Clone();

            // Buckets are sorted by lower-cased name, and each node removes the paths it claims,
            // so a path goes to at most one bucket.
            foreach (Bucket blob in from my in (Bucket[])e.Result orderby my.Name.ToLower() select my)
            {
                BucketTreeNode node = new BucketTreeNode();
                node.SetDataItem(blob);

                node.ExtractItemsWithin(ref currentSelected);
                node.ExtractItemsByPrefix(ref currentExcluded);

                treeView.Nodes.Add(node);
            }

            m_isTreeViewFilled = true;

            lnkRefresh.Enabled = true;

            OnChanged();
        }

        #endregion

        //show legend dialog
        private void lnkShowLegend_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            LegendDialog legend = new LegendDialog();
            legend.ShowDialog(this);
        }

        private void lnkRefresh_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Refreshes the server's root bucket object, then clears the filled flag so that Fill
            // reloads.
            var server = m_cloudConnection.GetServer();
            server.GetRootBuckets().RefreshNode();

            m_isTreeViewFilled = false;

            Fill();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CloudBackupSource));
            treeView = new TreeView();
            bottomPanel = new Panel();
            lnkRefresh = new LinkLabel();
            lnkShowLegend = new LinkLabel();
            backgroundLoadBuckets = new BackgroundWorker();
            bottomPanel.SuspendLayout();
            SuspendLayout();
            // 
            // treeView
            // 
            resources.ApplyResources(treeView, "treeView");
            treeView.Name = "treeView";
            treeView.AfterExpand += treeView_AfterExpand;
            treeView.NodeMouseClick += treeView_NodeMouseClick;
            treeView.KeyDown += treeView_KeyDown;
            // 
            // bottomPanel
            // 
            bottomPanel.Controls.Add(lnkRefresh);
            bottomPanel.Controls.Add(lnkShowLegend);
            resources.ApplyResources(bottomPanel, "bottomPanel");
            bottomPanel.Name = "bottomPanel";
            // 
            // lnkRefresh
            // 
            resources.ApplyResources(lnkRefresh, "lnkRefresh");
            lnkRefresh.Name = "lnkRefresh";
            lnkRefresh.TabStop = true;
            lnkRefresh.LinkClicked += lnkRefresh_LinkClicked;
            // 
            // lnkShowLegend
            // 
            resources.ApplyResources(lnkShowLegend, "lnkShowLegend");
            lnkShowLegend.Name = "lnkShowLegend";
            lnkShowLegend.TabStop = true;
            lnkShowLegend.LinkClicked += lnkShowLegend_LinkClicked;
            // 
            // backgroundLoadBuckets
            // 
            backgroundLoadBuckets.WorkerSupportsCancellation = true;
            backgroundLoadBuckets.DoWork += backgroundLoadBuckets_DoWork;
            backgroundLoadBuckets.RunWorkerCompleted += backgroundLoadBuckets_RunWorkerCompleted;
            // 
            // CloudBackupSource
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(treeView);
            Controls.Add(bottomPanel);
            Name = "CloudBackupSource";
            bottomPanel.ResumeLayout(false);
            bottomPanel.PerformLayout();
            ResumeLayout(false);
        }

        /// <summary>The edit wizard's name for CloudConnection.</summary>
        public BaseConnection Connection { set { CloudConnection = value; } }
    }
}
