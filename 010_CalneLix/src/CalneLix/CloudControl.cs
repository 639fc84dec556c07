using System;
using TorbeRo.Backup.Console.Controls;
using TorbeRo.Backup.Console.Controls.TabControl;
using TorbeRo.Backup.Engine.Plan;
using Microsoft.HomeServer.Controls;

namespace CalneLix
{
    internal class ConsoleToolBarProxy : ConsoleToolBar
    { }

    /// <summary>
    /// OpenUrl is overridden without calling the base, so a link is only passed on through
    /// OnlineLinkClicked and the host decides how to open it.
    /// </summary>
    public class MainProxyControl : MainControl
    {
        private event EventHandler<OnlineLinkEventArgs> OnlineLinkClicked;

        public void AddOnlineLinkClicked(EventHandler<OnlineLinkEventArgs> handler)
        {
            OnlineLinkClicked += handler;
        }

        public void RemoveOnlineLinkClicked(EventHandler<OnlineLinkEventArgs> handler)
        {
            OnlineLinkClicked -= handler;
        }

        public override void OpenUrl(string url)
        {
            // With no subscriber, the link click is dropped.
            if (OnlineLinkClicked != null)
            {
                OnlineLinkClicked(this, new OnlineLinkEventArgs(url));
            }
        }

        /// <summary>
        /// The plan the user has selected: the one chosen on the History page, the only page with a
        /// plan selection; null when none is chosen. With onlyIfShown, only while that page is shown.
        /// </summary>
        public BasePlan GetSelectedPlan(bool onlyIfShown)
        {
            if (historyPage == null || historyPage.SelectedPlan == null)
                return null;
            if (onlyIfShown && SelectedTab != MainControlTab.History)
                return null;
            return historyPage.SelectedPlan.Plan;
        }

        public event EventHandler<SelectedTabChangedEventArgs> StateChanged { add { AddSelectedTabChangedHandler(value); } remove { RemoveSelectedTabChangedHandler(value); } }

        public void Init() { RefreshCurrentPage(); }

        public void RefreshPage() { RefreshCurrentPage(); }
    }
}
