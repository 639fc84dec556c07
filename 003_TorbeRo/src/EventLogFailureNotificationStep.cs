/*
 * Restyles an inherited notification wizard page without adding any controls. InitializeComponent
 * only reapplies this class's localized resources to three controls declared in the base class and
 * to the page itself, then renames the page.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

public class EventLogFailureNotificationStep : TorbeRo.Backup.Console.Wizard.CreateBackupPlan.Notification
{
    private IContainer components;


    #region Constructor
    //---------------------------------------------------------------------------
    public EventLogFailureNotificationStep()
    {
        InitializeComponent();
    }

    #region Dispose
    protected override void Dispose(bool disposing)
    {
        // The container is never created here, so this check normally skips and only the base
        // disposal runs.
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    #endregion Dispose

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EventLogFailureNotificationStep));
        this.SuspendLayout();
        // 
        // rbFail
        // 
        resources.ApplyResources(this.rbFail, "rbFail");
        // 
        // cbxReceiveNotification
        // 
        resources.ApplyResources(this.cbxReceiveNotification, "cbxReceiveNotification");
        // 
        // rdbEventLogFails
        // 
        resources.ApplyResources(this.rdbEventLogFails, "rdbEventLogFails");
        // 
        // EventLogFailureNotificationStep
        // 
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Name = "Notification";
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    #endregion Component Designer generated code
    #endregion Constructor
}
