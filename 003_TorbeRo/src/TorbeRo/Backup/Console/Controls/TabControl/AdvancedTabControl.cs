/*
 * ActionEventArgs carries an action name plus an optional parameter object. AdvancedTabControl
 * hosts a TabStrip with five Tab items whose Tag strings name MainControlTab values. SelectedTab
 * and SelectTab map between tabs and that enum by parsing each Tag. The strip's selection change
 * is re-raised as the control's own SelectedTabChanged with empty arguments. After the designer
 * code runs, MyInitializeComponent recolours the tab text and the strip background from one fixed
 * base colour. LayoutUtils supplies padding arithmetic on rectangles and a size union.
 */
namespace TorbeRo.Backup.Console.Controls.TabControl
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class ActionEventArgs : EventArgs
    {
        #region Fields

        private object m_params;
        private string m_action = string.Empty;

        #endregion

        #region Constructors

        public ActionEventArgs(string action, object param)
        {
            m_params = param;
            m_action = action;
        }

        /// <summary>
        /// Action without a parameter: Params is null.
        /// </summary>
        public ActionEventArgs(string action) : this(action,null)
        {
        }

        #endregion

        #region Properties

        public string Action
        {
            get { return m_action; }
        }

        public object Params
        {
            get { return m_params; }
        }

        #endregion
    }

    public class AdvancedTabControl : UserControl
    {
        #region Fields

        private IContainer components;
        private TabStrip tabStrip;
        private Tab tabWelcome;
        private Tab tabBackupPlans;
        private Tab tabBackupStorage;
        private Tab tabHistory;
        private Tab tabRestorePlans;

        #endregion

        #region Properties

        public MainControlTab SelectedTab
        {
            get
            {
                object tag = tabStrip.SelectedTab.Tag;
                // Enum.Parse throws unless the Tag names a MainControlTab member; the designer
                // sets "Welcome", "BackupPlans", "RestorePlans", "Storage" and "History".
                return (MainControlTab)Enum.Parse(typeof (MainControlTab), tag.ToString());
            }
        }

        public int SelectedTabIndex
        {
            get
            {
                return tabStrip.SelectedTabIndex;
            }
        }

        #endregion

        public AdvancedTabControl()
        {
            InitializeComponent();
            MyInitializeComponent();
        }

        #region Event Handlers

        public event EventHandler SelectedTabChanged;

        #endregion Event Handlers

        public void SelectNextTab()
        {
            // Layout is suspended around the move here, unlike in SelectPrevTab.
            SuspendLayout();
            tabStrip.SelectNextTab();
            ResumeLayout();
        }

        public void SelectPrevTab()
        {
            tabStrip.SelectPrevTab();
        }

        public void SelectTab(MainControlTab tabEnum)
        {
            // Linear search that stops at the first tab whose Tag parses to tabEnum; if none
            // matches, the selection stays as it is.
            foreach (var t in tabStrip.Items)
            {
                var tab = (Tab) t;
                if ((MainControlTab)Enum.Parse(typeof(MainControlTab), tab.Tag.ToString()) == tabEnum)
                {
                    tabStrip.SelectTab(tabStrip.Items.IndexOf(tab));
                    break;
                }
            }
        }

        /// <summary>
        /// Must run after InitializeComponent, because it needs tabStrip and its items to exist.
        /// The base colour (215,227,242) has brightness (242+215)/2/255 ≈ 0.90, so each tab takes
        /// the else branch and gets ForeColor (119,136,156), replacing the designer's (44,90,154).
        /// The dark branch would compute 291 for red, which FromArgb rejects, so its catch would
        /// use (250,250,250). The strip background becomes (191,219,254).
        /// </summary>
        private void MyInitializeComponent()
        {
            tabStrip.SelectedTabChanged += OnSelectedTabChanged;

            const int red = 215;
            const int green = 227;
            const int blue = 242;

            for (int i = 0; i < tabStrip.Items.Count; i++)
            {
                var tab = (Tab) tabStrip.Items[i];
                var color = Color.FromArgb(red, green, blue);
                if (color.GetBrightness() < 0.5)
                {
                    try
                    {
                        tab.ForeColor = Color.FromArgb(red + 76, green + 71, blue + 66);
                    }
                    catch
                    {
                        tab.ForeColor = Color.FromArgb(250,250,250);
                    }
                }
                else
                {
                    try
                    {
                        tab.ForeColor = Color.FromArgb(red - 96, green - 91, blue -86);
                    }
                    catch
                    {
                        tab.ForeColor = Color.FromArgb(10,10,10);
                    }
                }
            }

            tabStrip.BackColor = Color.FromArgb(red - 24, green - 8, blue + 12);
        }

        /// <summary>
        /// Handles the strip's ActionEventArgs event; the arguments are not passed on to
        /// subscribers.
        /// </summary>
        protected void OnSelectedTabChanged(object sender, ActionEventArgs args)
        {
            if (SelectedTabChanged != null)
            {
                SelectedTabChanged(this, EventArgs.Empty);
            }
        }

        #region Component Designer generated code

        #region "Sys"

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof (AdvancedTabControl));
            this.tabStrip = new TabStrip();
            this.tabWelcome = new Tab();
            this.tabBackupPlans = new Tab();
            this.tabRestorePlans = new Tab();
            this.tabBackupStorage = new Tab();
            this.tabHistory = new Tab();
            this.tabStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabStrip
            // 
            resources.ApplyResources(this.tabStrip, "tabStrip");
            this.tabStrip.BackColor = System.Drawing.Color.Transparent;
            this.tabStrip.CanOverflow = false;
            this.tabStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tabStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tabWelcome,
            this.tabBackupPlans,
            this.tabRestorePlans,
            this.tabBackupStorage,
            this.tabHistory});
            this.tabStrip.Name = "tabStrip";
            this.tabStrip.SelectedTab = this.tabWelcome;
            this.tabStrip.TabOverlap = 0;
            // 
            // tabWelcome
            // 
            resources.ApplyResources(this.tabWelcome, "tabWelcome");
            this.tabWelcome.BackColor = System.Drawing.Color.Transparent;
            this.tabWelcome.CheckOnClick = true;
            this.tabWelcome.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(44)))), ((int)(((byte)(90)))), ((int)(((byte)(154)))));
            this.tabWelcome.Image = global::TorbeRo.Backup.Console.Properties.Resources.my_comp;
            this.tabWelcome.Margin = new System.Windows.Forms.Padding(6, 1, 0, 2);
            this.tabWelcome.Name = "tabWelcome";
            this.tabWelcome.Tag = "Welcome";
            // 
            // tabBackupPlans
            // 
            resources.ApplyResources(this.tabBackupPlans, "tabBackupPlans");
            this.tabBackupPlans.BackColor = System.Drawing.Color.Transparent;
            this.tabBackupPlans.CheckOnClick = true;
            this.tabBackupPlans.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tabBackupPlans.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(44)))), ((int)(((byte)(90)))), ((int)(((byte)(154)))));
            this.tabBackupPlans.Margin = new System.Windows.Forms.Padding(6, 1, 0, 2);
            this.tabBackupPlans.Name = "tabBackupPlans";
            this.tabBackupPlans.Tag = "BackupPlans";
            // 
            // tabRestorePlans
            // 
            resources.ApplyResources(this.tabRestorePlans, "tabRestorePlans");
            this.tabRestorePlans.BackColor = System.Drawing.Color.Transparent;
            this.tabRestorePlans.CheckOnClick = true;
            this.tabRestorePlans.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tabRestorePlans.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(44)))), ((int)(((byte)(90)))), ((int)(((byte)(154)))));
            this.tabRestorePlans.Margin = new System.Windows.Forms.Padding(6, 1, 0, 2);
            this.tabRestorePlans.Name = "tabRestorePlans";
            this.tabRestorePlans.Tag = "RestorePlans";
            // 
            // tabBackupStorage
            // 
            resources.ApplyResources(this.tabBackupStorage, "tabBackupStorage");
            this.tabBackupStorage.BackColor = System.Drawing.Color.Transparent;
            this.tabBackupStorage.CheckOnClick = true;
            this.tabBackupStorage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tabBackupStorage.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(44)))), ((int)(((byte)(90)))), ((int)(((byte)(154)))));
            this.tabBackupStorage.Margin = new System.Windows.Forms.Padding(6, 1, 0, 2);
            this.tabBackupStorage.Name = "tabBackupStorage";
            this.tabBackupStorage.Tag = "Storage";
            // 
            // tabHistory
            // 
            resources.ApplyResources(this.tabHistory, "tabHistory");
            this.tabHistory.BackColor = System.Drawing.Color.Transparent;
            this.tabHistory.CheckOnClick = true;
            this.tabHistory.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tabHistory.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(44)))), ((int)(((byte)(90)))), ((int)(((byte)(154)))));
            this.tabHistory.Margin = new System.Windows.Forms.Padding(6, 1, 0, 2);
            this.tabHistory.Name = "tabHistory";
            this.tabHistory.Tag = "History";
            // 
            // AdvancedTabControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this.Controls.Add(this.tabStrip);
            this.Name = "AdvancedTabControl";
            this.tabStrip.ResumeLayout(false);
            this.tabStrip.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }

    internal static class LayoutUtils
    {
        /// <summary>
        /// Grows the rectangle outward by the padding, e.g. (10,10,100,50) with 2 on every side
        /// gives (8,8,104,54); Horizontal and Vertical are the sums of opposite sides.
        /// </summary>
        public static Rectangle InflateRect(Rectangle rect, Padding padding)
        {
            rect.X -= padding.Left;
            rect.Y -= padding.Top;
            rect.Width += padding.Horizontal;
            rect.Height += padding.Vertical;
            return rect;
        }

        /// <summary>
        /// Inverse of InflateRect: shrinks inward, so the same example returns (10,10,100,50).
        /// </summary>
        public static Rectangle DeflateRect(Rectangle rect, Padding padding)
        {
            rect.X += padding.Left;
            rect.Y += padding.Top;
            rect.Width -= padding.Horizontal;
            rect.Height -= padding.Vertical;
            return rect;
        }

        public static Size UnionSizes(Size a, Size b)
        {
            // Takes the larger value per dimension, e.g. (10,40) and (30,20) give (30,40).
            return new Size(Math.Max(a.Width, b.Width), Math.Max(a.Height, b.Height));
        }
    }
}
