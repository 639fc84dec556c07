/*
 * A one-page option dialog that exposes the VirtualDiskOptions control's enabled flag and drive
 * letter as properties. Its ValidateAndSave always returns true without validating or saving, so
 * OK and Apply do neither. Callers save explicitly with SaveOptions.
 */
using System;
using System.ComponentModel;
using TorbeRo.Backup.Console.Controls.Options;

namespace TorbeRo.Backup.Console.Dialogs
{
  public partial class VirtualDiskOptionsDialog : BaseTabForm
  {
    [Localizable(false)]
    public bool IsVirtualDiskEnabled
    {
      get
      {
        return virtualDiskOptions1.VirtualDiskEnabled;
      }
      set
      {
        virtualDiskOptions1.VirtualDiskEnabled = value;
      }
    }

    [Localizable(false)]
    public String VirtualDiskName
    {
      get
      {
        return virtualDiskOptions1.SelectedDriveLetter;
      }
      set
      {
        virtualDiskOptions1.SelectedDriveLetter = value;
      }
    }

    /// <summary>
    /// This method hides the base method and does not override it, so the form's load and
    /// tab-change handlers still call the empty base OnLoaded. Only callers typed as this dialog
    /// reach this method.
    /// </summary>
    public new bool OnLoaded()
    {
      return virtualDiskOptions1.IsRestartRequired();
    }

    public VirtualDiskOptionsDialog()
    {
      InitializeComponent();
    }

    protected override bool ValidateAndSave(bool doSwitchOnInvalidTab)
    {
      return true;
    }

    public void SaveOptions()
    {
      virtualDiskOptions1.Validate();
    }
  }
}
