/*
 * Shows two red link labels: clicking the first raises RestartRequested and clicking the second
 * raises SecondaryActionRequested, each with this control as sender and empty arguments. Both link
 * texts can be replaced through properties. Each event is backed by a private delegate field, and
 * its add and remove accessors update that field with a compare-and-swap loop.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;

namespace TorbeRo.Backup.Console.Controls
{
    public class PlanErrorRestartControl : UserControl
    {
        #region Designer generated stuff

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        private System.Windows.Forms.LinkLabel linkLabelYes;
        private System.Windows.Forms.LinkLabel linkLabelNo;

        /// <summary>
        /// Reads the current delegate, builds the combined one and stores it only if the field
        /// still holds the delegate that was read; otherwise it retries. This way, two threads that
        /// subscribe at once both keep their handler. Remove works the same way using
        /// Delegate.Remove.
        /// </summary>
        public event EventHandler SecondaryActionRequested
        {
            add
            {
                EventHandler handler;
                EventHandler newHandler;
                do
                {
                    handler = NoInternal;
                    newHandler = (EventHandler)Delegate.Combine(handler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref NoInternal, newHandler, handler) != handler);
            }
            remove
            {
                EventHandler handler;
                EventHandler newHandler;
                do
                {
                    handler = NoInternal;
                    newHandler = (EventHandler)Delegate.Remove(handler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref NoInternal, newHandler, handler) != handler);
            }
        }

        /// <summary>
        /// Backs SecondaryActionRequested and is invoked by linkLabelNo; it is null while nobody is
        /// subscribed.
        /// </summary>
        private EventHandler NoInternal;

        public event EventHandler RestartRequested
        {
            add
            {
                EventHandler handler;
                EventHandler newHandler;
                do
                {
                    handler = YesInternal;
                    newHandler = (EventHandler)Delegate.Combine(handler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref YesInternal, newHandler, handler) != handler);
            }
            remove
            {
                EventHandler handler;
                EventHandler newHandler;
                do
                {
                    handler = YesInternal;
                    newHandler = (EventHandler)Delegate.Remove(handler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref YesInternal, newHandler, handler) != handler);
            }
        }

        /// <summary>
        /// Backs RestartRequested and is invoked by linkLabelYes.
        /// </summary>
        private EventHandler YesInternal;

        public PlanErrorRestartControl()
        {
            InitializeComponent();
        }

        public string RestartLinkText
        {
            get { return linkLabelYes.Text; }
            // Setting it replaces the text that InitializeComponent applied from the resources.
            set { linkLabelYes.Text = value; }
        }

        public string SecondaryLinkText
        {
            get { return linkLabelNo.Text; }
            set { linkLabelNo.Text = value; }
        }

        private void linkLabelYes_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // With no subscribers, the click does nothing.
            if (YesInternal != null)
            {
                YesInternal(this, EventArgs.Empty);
            }
        }

        private void linkLabelNo_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (NoInternal != null)
            {
                NoInternal(this, EventArgs.Empty);
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary> 
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(PlanErrorRestartControl));
            this.linkLabelYes = new System.Windows.Forms.LinkLabel();
            this.linkLabelNo = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // linkLabelYes
            // 
            resources.ApplyResources(this.linkLabelYes, "linkLabelYes");
            this.linkLabelYes.LinkColor = System.Drawing.Color.Red;
            this.linkLabelYes.Name = "linkLabelYes";
            this.linkLabelYes.TabStop = true;
            this.linkLabelYes.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelYes_LinkClicked);
            // 
            // linkLabelNo
            // 
            resources.ApplyResources(this.linkLabelNo, "linkLabelNo");
            this.linkLabelNo.LinkColor = System.Drawing.Color.Red;
            this.linkLabelNo.Name = "linkLabelNo";
            this.linkLabelNo.TabStop = true;
            this.linkLabelNo.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelNo_LinkClicked);
            // 
            // PlanErrorRestartControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.linkLabelNo);
            this.Controls.Add(this.linkLabelYes);
            this.Name = "PlanErrorRestartControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
