/*
 * Base for tabbed option dialogs whose pages carry an IConfigurationPage control. On load, each
 * such page is wired to the tab control, pre-initialised and hooked so that edits enable Apply. OK
 * and Apply run ValidateAndSave, which checks the selected page first and then the others, and
 * then saves engine settings. OnLoaded runs after load and on every tab change as a hook for
 * subclasses.
 */
using System;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Controls;
using TorbeRo.Backup.Engine;
using TorbeRo.Shared.Controls;

namespace TorbeRo.Backup.Console.Dialogs
{
  public partial class BaseTabForm : BaseDialog
  {
    protected TabPage m_prevSelectedTabControl;

    public BaseTabForm()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Set required properties and event handlers to all Options tabs.
    /// </summary>
    protected virtual void InitTabPageControls()
    {
      // Every control on every page is checked, not only the first one, so a page may hold several
      // configuration controls.
      foreach (TabPage tabPage in tabControl.TabPages)
      {
        foreach (Control control in tabPage.Controls)
        {
          if (control is IConfigurationPage)
          {
            IConfigurationPage optionsTab = (IConfigurationPage)control;

            optionsTab.CustomTabControl = tabControl;
            optionsTab.TabPage = tabPage;
            optionsTab.PreInit();

            optionsTab.AddChangedHandler(new EventHandler(Options_Changed));
            // Leaving a page raises the configuration control's OnValueChanged.
            tabPage.Leave += new EventHandler(optionsTab.OnValueChanged);
          }
        }
      }
    }

    /// <summary>
    /// Save changed Options tabs.
    /// </summary>
    protected virtual void SaveChangedPages()
    {
      foreach (TabPage tabPage in tabControl.TabPages)
      {
        // Unlike InitTabPageControls, only the first control on each page is checked here.
        if (tabPage.Controls.Count > 0 && ((Control)tabPage.Controls[0]) is IConfigurationPage)
        {
          IConfigurationPage optionsTab = (IConfigurationPage)(tabPage.Controls[0]);
          if (optionsTab.IsChanged)
          {
            optionsTab.Save();
          }
        }
      }
    }

    /// <summary>
    /// Validates tabs and optionally switch on tab with invalid input.
    /// </summary>
    protected virtual bool ValidateAndSave(bool doSwitchOnInvalidTab)
    {
      this.Cursor = Cursors.WaitCursor;

      bool result = false;

      //validate fields on selected tab and save on successfull validation
      if (!((IConfigurationPage)tabControl.SelectedTab.Controls[0]).IsValid)
      {
        MessageBox.Show(this, ((IConfigurationPage)tabControl.SelectedTab.Controls[0]).ErrorMessage, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        ((IConfigurationPage)tabControl.SelectedTab.Controls[0]).SetFocusToInvalidControl();
        this.Cursor = Cursors.Default;
        return false;
      }
      else
      {
        result = ((IConfigurationPage)tabControl.SelectedTab.Controls[0]).Validate();
        if (!result)
        {
          this.Cursor = Cursors.Default;
          return false;
        }
      }

      //validate fields on other tabs
      foreach (TabPage tabPage in tabControl.TabPages)
      {
        // Skipping the selected page keeps it from being validated twice.
        if (tabPage.Controls.Count >= 1 && ((Control)tabPage.Controls[0]) is IConfigurationPage && tabPage != tabControl.SelectedTab)
        {
          IConfigurationPage optionsTab = (IConfigurationPage)(tabPage.Controls[0]);

          bool validateRes = optionsTab.IsValid;
          if (!validateRes)
          {
            // With doSwitchOnInvalidTab false, an invalid page is not reported, and because its
            // Validate call needs validateRes to be true, its changes are skipped and the save
            // still goes ahead.
            if (doSwitchOnInvalidTab)
            {
              tabControl.SelectedTab = tabPage;
              MessageBox.Show(this, optionsTab.ErrorMessage, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
              this.Cursor = Cursors.Default;
              return false;
            }
          }

          if (optionsTab.IsChanged)
          {
            if (validateRes)
            {
              result = optionsTab.Validate();

              if (!result)
              {
                this.Cursor = Cursors.Default;
                return false;
              }
            }
          }
        }
      }

      //save config if ok
      EngineSettings.Save();

      this.Cursor = Cursors.Default;
      return result;
    }

    protected virtual void OnLoaded()
    {

    }

    private void btnOK_Click(object sender, EventArgs e)
    {
      // DialogResult.None keeps the dialog open when validation fails.
      DialogResult = ValidateAndSave(true) ? DialogResult.OK : DialogResult.None;
    }

    private void btnApply_Click(object sender, EventArgs e)
    {
      ValidateAndSave(false);
    }

    private void BaseTabForm_Load(object sender, EventArgs e)
    {
      InitTabPageControls();
      OnLoaded();
    }

    private void btnCancel_Click(object sender, EventArgs e)
    {
      // Cancel still saves pages whose IsChanged flag is set, through SaveChangedPages.
      SaveChangedPages();
    }

    private void Options_Changed(object sender, EventArgs e)
    {
      btnApply.Enabled = true;
    }

    private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
    {
      // OnLoaded also runs on each tab switch, so subclasses must allow repeated calls.
      OnLoaded();
    }
  }
}
