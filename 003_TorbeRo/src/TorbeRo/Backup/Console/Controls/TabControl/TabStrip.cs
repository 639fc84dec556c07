namespace TorbeRo.Backup.Console.Controls.TabControl
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// One tab of a TabStrip: a checkable tool strip button; the strip keeps one checked.
    /// </summary>
    public class Tab : ToolStripButton
    {
    }

    /// <summary>
    /// A tool strip whose Tab items act as tabs: one is selected (checked) at a time and a change
    /// raises SelectedTabChanged.
    /// </summary>
    public class TabStrip : ToolStrip
    {
        private Tab m_selectedTab;

        public event EventHandler<ActionEventArgs> SelectedTabChanged;

        /// <summary>Pixels by which neighbouring tabs overlap.</summary>
        public int TabOverlap { get; set; }

        public Tab SelectedTab
        {
            get { return m_selectedTab; }
            set
            {
                if (ReferenceEquals(m_selectedTab, value))
                    return;
                m_selectedTab = value;
                foreach (ToolStripItem item in Items)
                {
                    Tab tab = item as Tab;
                    if (tab != null)
                        tab.Checked = ReferenceEquals(tab, value);
                }
                if (SelectedTabChanged != null)
                    SelectedTabChanged(this, new ActionEventArgs(value == null ? string.Empty : value.Name, value));
            }
        }

        public int SelectedTabIndex
        {
            get { return m_selectedTab == null ? -1 : Items.IndexOf(m_selectedTab); }
        }

        public void SelectTab(int index)
        {
            if (index >= 0 && index < Items.Count && Items[index] is Tab)
                SelectedTab = (Tab)Items[index];
        }

        public void SelectNextTab()
        {
            if (Items.Count == 0)
                return;
            SelectTab((SelectedTabIndex + 1) % Items.Count);
        }

        public void SelectPrevTab()
        {
            if (Items.Count == 0)
                return;
            SelectTab((SelectedTabIndex - 1 + Items.Count) % Items.Count);
        }

        protected override void OnItemClicked(ToolStripItemClickedEventArgs e)
        {
            base.OnItemClicked(e);
            Tab tab = e.ClickedItem as Tab;
            if (tab != null)
                SelectedTab = tab;
        }
    }
}
