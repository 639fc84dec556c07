/*
 * A TabControl that can swallow one selection change: while the suppressed flag is set, the next
 * SelectedIndexChanged clears the flag and selects the pending page instead of raising the event.
 */
using System;
using System.Windows.Forms;
using TorbeRo.Backup.Engine;

public partial class DeferredTabControl : TabControl
{
  private bool m_handlingTabDeselect = false;

  public bool IsSuppressed()
  {
    return m_handlingTabDeselect;
  }

  public void SetSuppressed(bool value)
  {
    m_handlingTabDeselect = value;
  }

  private TabPage m_prevTabPage;

  public TabPage GetPendingTabPage()
  {
    return m_prevTabPage;
  }

  public void SetPendingTabPage(TabPage value)
  {
    m_prevTabPage = value;
  }

  public DeferredTabControl()
  {
    InitializeComponent();
  }

  protected override void OnSelectedIndexChanged(EventArgs e)
  {
    if (this.IsSuppressed() == true)
    {
      // The flag is cleared before SelectedTab is set, so any selection change that assignment
      // causes reaches the base handler as usual.
      this.SetSuppressed(false);
      this.SelectedTab = this.GetPendingTabPage();
    }
    else
    {
      base.OnSelectedIndexChanged(e);
    }
  }
}
