/*
 * PlanErrorUnexpectedControl shows a plan error message in a single LinkLabel. When the console
 * target flag is on, a report-an-issue phrase is appended, and that phrase becomes the only
 * clickable part. Clicking it raises SendDiagnosticLog. Otherwise the label shows the message with
 * no link.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Base;

using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine;

namespace TorbeRo.Backup.Console.Controls
{
    public class PlanErrorUnexpectedControl : UserControl
    {
        private IContainer components;
        private LinkLabel lnkSendDiagnosticLog;

        public PlanErrorUnexpectedControl()
        {
            InitializeComponent();
        }

        public string Message
        {
            set
            {
                // The value must be non-null, because Trim is called on it directly.
                value = value.Trim();

                var textLen = value.Length;

                lnkSendDiagnosticLog.Text = value;

                if ( FeatureFlags.IsConsoleTarget() )
                {
                    lnkSendDiagnosticLog.Text += " " + Resources.strReportAnIssue;
                    // For example, for "Backup failed" (13 characters) the link starts at 14, just
                    // past the added space, and covers exactly the appended phrase.
                    lnkSendDiagnosticLog.LinkArea =
                        new LinkArea(textLen + 1, Resources.strReportAnIssue.Length);
                }
                else
                {
                    // An empty link area makes no part of the text clickable.
                    lnkSendDiagnosticLog.LinkArea = new LinkArea( 0, 0 );
                }
            }
        }

        private void lnkSendDiagnosticLog_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
        {
            // The click is ignored outside the console target, matching the empty link area set in
            // that case.
            if ( !FeatureFlags.IsConsoleTarget() )
                return;

			if ( SendDiagnosticLog == null )
				return;

            SendDiagnosticLog( this, EventArgs.Empty );
        }

        /// <summary>
        /// Subscribers are added and removed only through the two methods below.
        /// </summary>
        private event EventHandler SendDiagnosticLog;

        public void AddSendDiagnosticLogHandler( EventHandler handler )
        {
            SendDiagnosticLog += handler;
        }

        public void RemoveSendDiagnosticLogHandler( EventHandler handler )
        {
            SendDiagnosticLog -= handler;
        }

        protected override void Dispose( bool disposing )
        {
            if ( disposing && components != null )
                components.Dispose();

            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager( typeof( PlanErrorUnexpectedControl ) );
            lnkSendDiagnosticLog = new LinkLabel();
            this.SuspendLayout();

            lnkSendDiagnosticLog.AutoEllipsis = true;
            resources.ApplyResources( lnkSendDiagnosticLog, "lnkSendDiagnosticLog" );
            lnkSendDiagnosticLog.LinkColor = Color.Red;
            lnkSendDiagnosticLog.Name = "lnkSendDiagnosticLog";
            lnkSendDiagnosticLog.TabStop = true;
            lnkSendDiagnosticLog.LinkClicked += new LinkLabelLinkClickedEventHandler( lnkSendDiagnosticLog_LinkClicked );

            resources.ApplyResources( this, "$this" );
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add( lnkSendDiagnosticLog );
            this.Name = "PlanErrorUnexpectedControl";
            this.ResumeLayout( false );
        }
    }
}
