using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Backup.Engine.Plan;

namespace TorbeRo.Backup.Console.Controls.Pages
{
    /// <summary>
    /// The welcome page of the editions with SQL Server backup: the welcome page and a link that
    /// starts the SQL Server backup plan wizard.
    /// </summary>
    public class WelcomeSQLPage : WelcomePage
    {
        private readonly LinkLabel lnkBackupSqlServer;

        public WelcomeSQLPage()
        {
            lnkBackupSqlServer = new LinkLabel();
            lnkBackupSqlServer.Name = "lnkBackupSqlServer";
            lnkBackupSqlServer.Text = "lnkBackupSqlServer";
            lnkBackupSqlServer.Location = new Point(20, 160);
            lnkBackupSqlServer.Size = new Size(500, 20);
            lnkBackupSqlServer.LinkClicked += delegate { ConsoleActions.OpenPlanDialog(typeof(BackupDatabasePlan)); };
            Controls.Add(lnkBackupSqlServer);
            Name = "WelcomeSQLPage";
        }
    }
}
