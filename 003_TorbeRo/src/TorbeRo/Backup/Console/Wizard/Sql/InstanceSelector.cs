using System;
using System.Windows.Forms;
using Microsoft.Win32;

/// <summary>
/// The list of SQL Server instances of this machine, as the SQL Server installations register them
/// (HKLM\SOFTWARE\Microsoft\Microsoft SQL Server\Instance Names\SQL): the default instance
/// MSSQLSERVER as the machine name, a named one as MACHINE\NAME.
/// </summary>
public class InstanceSelector : ComboBox
{
    private const string InstanceNamesKey = @"SOFTWARE\Microsoft\Microsoft SQL Server\Instance Names\SQL";

    /// <summary>True when there is an instance to pick.</summary>
    public bool IsValid
    {
        get { return Items.Count > 0; }
    }

    public ServerConnection SelectedInstance
    {
        get { return SelectedItem as ServerConnection; }
        set
        {
            if (value == null)
            {
                SelectedIndex = -1;
                return;
            }
            foreach (object item in Items)
            {
                if (string.Equals(item.ToString(), value.GetServerName(), StringComparison.OrdinalIgnoreCase))
                {
                    SelectedItem = item;
                    return;
                }
            }
            SelectedIndex = Items.Add(value);
        }
    }

    public void FillSqlInstances()
    {
        Items.Clear();
        using (RegistryKey key = Registry.LocalMachine.OpenSubKey(InstanceNamesKey))
        {
            if (key != null)
            {
                foreach (string name in key.GetValueNames())
                {
                    string serverName = string.Equals(name, "MSSQLSERVER", StringComparison.OrdinalIgnoreCase)
                        ? Environment.MachineName
                        : Environment.MachineName + "\\" + name;
                    Items.Add(new ServerConnection(serverName));
                }
            }
        }
        if (Items.Count > 0)
            SelectedIndex = 0;
    }
}
