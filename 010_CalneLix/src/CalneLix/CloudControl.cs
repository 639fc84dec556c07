using System;
using TorbeRo.Backup.Console.Controls;
using Microsoft.HomeServer.Controls;

namespace CalneLix
{
    internal class ConsoleToolBarProxy : ConsoleToolBar
    { }

    /// <summary>
    /// OpenOnlineLink is overridden without calling the base, so a link is only passed on through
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

        public override void OpenOnlineLink(string url)
        {
            // With no subscriber, the link click is dropped.
            if (OnlineLinkClicked != null)
            {
                OnlineLinkClicked(this, new OnlineLinkEventArgs(url));
            }
        }
    }
}
