/*
 * Shows a message and a clickable link in a bordered, tinted flow layout. The text properties
 * overwrite the resource texts that InitializeComponent loads. Both public events attach their
 * handlers directly to the inner link's own click event.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace TorbeRo.Backup.Console.Controls
{
	public class Prompt : UserControl
	{
		public void AddLinkClickedHandler(LinkLabelLinkClickedEventHandler handler)
		{
			this.lnkCreate.LinkClicked += handler;
		}

		public void RemoveLinkClickedHandler(LinkLabelLinkClickedEventHandler handler)
		{
			this.lnkCreate.LinkClicked -= handler;
		}

		[Localizable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string PromptText
		{
			get
			{
				return this.lblAmazon.Text;
			}
			set
			{
				if (value == null)
				{
					return;
				}
				this.lblAmazon.Text = value;
			}
		}

		[Localizable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string LinkText
		{
			get
			{
				return this.lnkCreate.Text;
			}
			set
			{
				if (value == null)
				{
					return;
				}
				this.lnkCreate.Text = value;
                // The link area covers the whole new text, so every character is clickable; for
                // example, "Create one" gives LinkArea(0, 10).
                this.lnkCreate.LinkArea = new LinkArea(0, value.Length);
			}
		}

		[Localizable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string LinkDescription
		{
			get
			{
				return this.lblDescription.Text;
			}
			set
			{
				this.lblDescription.Text = value;
			}
		}

		public Prompt()
		{
			this.InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// In the flow panel the order is the don't-have label, the prompt text and then the
		/// question. The flow break on the question starts the link on a new line, with the
		/// description after it.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(Prompt));
			this.lnkCreate = new LinkLabel();
			this.lblAmazon = new Label();
			this.lblDontHave = new Label();
			this.lblQuestion = new Label();
			this.lblDescription = new Label();
			this.flowLayoutPanel = new FlowLayoutPanel();
            this.flowLayoutPanel.SuspendLayout();
			base.SuspendLayout();
			componentResourceManager.ApplyResources(this.lnkCreate, Localization.ResourceKeys.IW());
			this.lnkCreate.Name = Localization.ResourceKeys.IW();
			this.lnkCreate.TabStop = true;
            this.lnkCreate.UseCompatibleTextRendering = true;
			componentResourceManager.ApplyResources(this.lblAmazon, Localization.ResourceKeys.Kq());
			this.lblAmazon.BackColor = System.Drawing.Color.Transparent;
			this.lblAmazon.Name = Localization.ResourceKeys.Kq();
            componentResourceManager.ApplyResources(this.lblDontHave, Localization.ResourceKeys.IX());
			this.lblDontHave.Name = Localization.ResourceKeys.IX();
			componentResourceManager.ApplyResources(this.lblQuestion, Localization.ResourceKeys.Iw());
			this.lblQuestion.BackColor = System.Drawing.Color.Transparent;
			this.flowLayoutPanel.SetFlowBreak(this.lblQuestion, true);
			this.lblQuestion.Name = Localization.ResourceKeys.Iw();
			componentResourceManager.ApplyResources(this.lblDescription, Localization.ResourceKeys.Cg());
			this.lblDescription.Name = Localization.ResourceKeys.Cg();
            this.flowLayoutPanel.Controls.Add(this.lblDontHave);
            this.flowLayoutPanel.Controls.Add(this.lblAmazon);
			this.flowLayoutPanel.Controls.Add(this.lblQuestion);
			this.flowLayoutPanel.Controls.Add(this.lnkCreate);
			this.flowLayoutPanel.Controls.Add(this.lblDescription);
			componentResourceManager.ApplyResources(this.flowLayoutPanel, Localization.ResourceKeys.iX());
			this.flowLayoutPanel.Name = Localization.ResourceKeys.iX();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.BackColor = System.Drawing.Color.FromArgb(234, 255, 204);
			this.BorderStyle = BorderStyle.FixedSingle;
			this.Controls.Add(this.flowLayoutPanel);
			this.Name = Localization.ResourceKeys.KR();
			componentResourceManager.ApplyResources(this, Localization.ResourceKeys.bY());
            this.flowLayoutPanel.ResumeLayout(false);
            this.flowLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
		}

		private IContainer components;

		private LinkLabel lnkCreate;

		private Label lblAmazon;

		private Label lblDontHave;

		private Label lblQuestion;

		private Label lblDescription;

		private FlowLayoutPanel flowLayoutPanel;

		// The names the pages subscribe under.
		public event LinkLabelLinkClickedEventHandler LinkClicked { add { AddLinkClickedHandler(value); } remove { RemoveLinkClickedHandler(value); } }
		/// <summary>
		/// Like LinkClicked above, this adds to the LinkLabel's own event. Handlers under either
		/// name see the same clicks and get the LinkLabel, not this Prompt, as sender.
		/// </summary>
		public event LinkLabelLinkClickedEventHandler ShortInstructionHelpWordLinkLinkClicked { add { AddLinkClickedHandler(value); } remove { RemoveLinkClickedHandler(value); } }
	}
}
