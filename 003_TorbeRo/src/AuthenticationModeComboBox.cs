/*
 * A drop-down list whose selection stands for a yes/no choice: index 0 is Windows authentication
 * and index 1 is SQL Server authentication. PopulateAuthenticationItems has to run before
 * UseWindowsAuthentication is set, because the setter picks an index from the items that method
 * adds.
 */
using System.Windows.Forms;
using System.ComponentModel;
using TorbeRo.Backup.Console.Properties;


public class AuthenticationModeComboBox : ComboBox
{
    private IContainer components;

    [Localizable(false)]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool UseWindowsAuthentication
    {
        get
        {
            // Any other index, including -1 when nothing is selected, reads as SQL Server
            // authentication.
            return SelectedIndex == 0;
        }
        set
        {
            SelectedIndex = (value == true) ? 0 : 1;
        }
    }

    public AuthenticationModeComboBox()
    {
        InitializeComponent();
    }
    
    public void PopulateAuthenticationItems()
    {
        Items.Add(Resources.strWindowsAuthentication);
        Items.Add(Resources.strSQLServerAuthentication);
        SelectedIndex = 0;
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
        SuspendLayout();

        DropDownStyle = ComboBoxStyle.DropDownList;
        ResumeLayout(false);
    }
}
