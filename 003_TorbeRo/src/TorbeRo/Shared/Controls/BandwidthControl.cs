/*
 * A user control for choosing a bandwidth limit: either unlimited, or a maximum speed typed or
 * picked in a combo box, with up to three description labels above it. The Unlimited setter puts
 * the two radio buttons in opposite states, and the combo box is enabled only while the max-speed
 * button is checked. Key filtering works as a pair of handlers: KeyDown decides whether the
 * pressed key is allowed, and the KeyPress that follows swallows the character if it is not.
 * Reading MaxSpeed repairs bad text in place and falls back to DefaultMaxSpeed.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace TorbeRo.Shared.Controls
{
	[Obfuscation]
	public class BandwidthControl : UserControl
	{
		/// <summary>
		/// Set by KeyDown for each key and read by the following KeyPress; true means the character
		/// is dropped.
		/// </summary>
		private bool m_ignoreSymbol;

		/// <summary>
		/// -1 means no label is bold; 0, 1 and 2 select label1, label2 and label3.
		/// </summary>
		private int m_boldLabel = -1;

		private long m_defaultMaxSpeed;

		private IContainer components;

		private FlowLayoutPanel flowLayoutPanel;

		private Label label1;

		private Label label2;

		private Label label3;

		private RadioButton rdbUnlimited;

		protected Label lblKBs;

		protected ComboBox cmbMaxSpeed;

		protected RadioButton rdbMaxSpeed;

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Localizable(true)]
		public string[] Description
		{
			get
			{
				return new string[] { this.label1.Text, this.label2.Text, this.label3.Text };
			}
			set
			{
				// All three labels are cleared first, so a shorter array leaves the remaining
				// labels empty; entries past the third are ignored.
				this.label1.Text = this.label2.Text = this.label3.Text = string.Empty;
				if (value.Length > 0)
				{
					this.label1.Text = value[0];
				}
				if (value.Length > 1)
				{
					this.label2.Text = value[1];
				}
				if (value.Length > 2)
				{
					this.label3.Text = value[2];
				}
			}
		}

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Localizable(true)]
		public int BoldLabelNumber
		{
			get
			{
				return this.m_boldLabel;
			}
			set
			{
				// Every label is reset to regular before the new index is applied, so any value
				// outside 0 to 2 leaves no label bold.
				this.label1.Font = new System.Drawing.Font(this.label1.Font, System.Drawing.FontStyle.Regular);
				this.label2.Font = new System.Drawing.Font(this.label2.Font, System.Drawing.FontStyle.Regular);
				this.label3.Font = new System.Drawing.Font(this.label3.Font, System.Drawing.FontStyle.Regular);
				this.m_boldLabel = value;
				switch (this.m_boldLabel)
				{
					case 0:
					{
						this.label1.Font = new System.Drawing.Font(this.label1.Font, System.Drawing.FontStyle.Bold);
						break;
					}
					case 1:
					{
						this.label2.Font = new System.Drawing.Font(this.label2.Font, System.Drawing.FontStyle.Bold);
						break;
					}
					case 2:
					{
						this.label3.Font = new System.Drawing.Font(this.label3.Font, System.Drawing.FontStyle.Bold);
						break;
					}
				}
			}
		}

		[Localizable(false)]
		public long DefaultMaxSpeed
		{
			get
			{
				return this.m_defaultMaxSpeed;
			}
			set
			{
				this.m_defaultMaxSpeed = value;
				// Setting the default also overwrites the text currently shown in the combo box.
				this.cmbMaxSpeed.Text = value.ToString();
			}
		}

		[Localizable(false)]
		public long MaxSpeed
		{
			get
			{
				long num;
				if (long.TryParse(this.cmbMaxSpeed.Text, out num))
				{
					// Zero or negative values are clamped to 1 and written back; for example, "-5"
					// becomes 1.
					if (num <= 0L)
					{
						num = 1L;
						this.cmbMaxSpeed.Text = num.ToString();
					}
					return num;
				}
				// Empty or non-numeric text, such as "abc", is replaced by the default, and the
				// default is returned.
				this.cmbMaxSpeed.Text = this.m_defaultMaxSpeed.ToString();
				return this.m_defaultMaxSpeed;
			}
			set
			{
				// The text is set while the list is empty, so it cannot match or select an
				// existing item. The saved items are then added back in their original order.
				object[] objArray = new object[this.cmbMaxSpeed.Items.Count];
				this.cmbMaxSpeed.Items.CopyTo(objArray, 0);
				this.cmbMaxSpeed.Items.Clear();
				this.cmbMaxSpeed.Text = value.ToString();
				foreach (object obj in objArray)
				{
					this.cmbMaxSpeed.Items.Add(obj);
				}
			}
		}

		[Localizable(false)]
		public bool Unlimited
		{
			get
			{
				return this.rdbUnlimited.Checked;
			}
			set
			{
				this.rdbUnlimited.Checked = value;
				this.rdbMaxSpeed.Checked = !value;
			}
		}

		public BandwidthControl()
		{
			this.InitializeComponent();
			this.cmbMaxSpeed.ContextMenuStrip = new ContextMenuStrip();
		}

		private void rdbMaxSpeed_CheckedChanged(object sender, EventArgs e)
		{
            this.cmbMaxSpeed.Enabled = this.rdbMaxSpeed.Checked;
		}
        
		private void cmbMaxSpeed_KeyDown(object sender, KeyEventArgs e)
		{
			this.m_ignoreSymbol = true;
			// Allowed keys are unshifted top-row or keypad digits, Backspace, Delete, Escape and
			// Enter; Shift+1 or a letter leaves the flag set.
			if ((e.KeyCode >= Keys.D0 && e.KeyCode <= Keys.D9 && !e.Shift || e.KeyCode >= Keys.NumPad0 && e.KeyCode <= Keys.NumPad9 && !e.Shift) || 
                e.KeyCode == Keys.Back || 
                e.KeyCode == Keys.Delete || 
                e.KeyCode == Keys.Escape ||
                e.KeyCode == Keys.Return)
			{
				this.m_ignoreSymbol = false;
			}
		}

		private void cmbMaxSpeed_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Only the character is suppressed; keys that raise no KeyPress, such as the arrow
			// keys, still work.
			if (this.m_ignoreSymbol)
			{
				e.Handled = true;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(BandwidthControl));
			this.flowLayoutPanel = new FlowLayoutPanel();
			this.label1 = new Label();
			this.label2 = new Label();
			this.label3 = new Label();
			this.lblKBs = new Label();
			this.cmbMaxSpeed = new ComboBox();
			this.rdbMaxSpeed = new RadioButton();
			this.rdbUnlimited = new RadioButton();
			this.flowLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// flowLayoutPanel
			// 
			this.flowLayoutPanel.Controls.Add(this.label1);
			this.flowLayoutPanel.Controls.Add(this.label2);
			this.flowLayoutPanel.Controls.Add(this.label3);
			resources.ApplyResources(this.flowLayoutPanel, "flowLayoutPanel");
			this.flowLayoutPanel.Name = "flowLayoutPanel";
			this.flowLayoutPanel.TabStop = true;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// lblKBs
			// 
			resources.ApplyResources(this.lblKBs, "lblKBs");
			this.lblKBs.Name = "lblKBs";
			// 
			// cmbMaxSpeed
			// 
			resources.ApplyResources(this.cmbMaxSpeed, "cmbMaxSpeed");
			this.cmbMaxSpeed.Items.AddRange(new object[] {
				resources.GetString("cmbMaxSpeed.Items"),
				resources.GetString("cmbMaxSpeed.Items1"),
				resources.GetString("cmbMaxSpeed.Items2"),
				resources.GetString("cmbMaxSpeed.Items3"),
				resources.GetString("cmbMaxSpeed.Items4"),
				resources.GetString("cmbMaxSpeed.Items5"),
				resources.GetString("cmbMaxSpeed.Items6"),
				resources.GetString("cmbMaxSpeed.Items7"),
				resources.GetString("cmbMaxSpeed.Items8"),
				resources.GetString("cmbMaxSpeed.Items9"),
				resources.GetString("cmbMaxSpeed.Items10"),
				resources.GetString("cmbMaxSpeed.Items11"),
				resources.GetString("cmbMaxSpeed.Items12"),
				resources.GetString("cmbMaxSpeed.Items13")});
			this.cmbMaxSpeed.Name = "cmbMaxSpeed";
			this.cmbMaxSpeed.KeyDown += new KeyEventHandler(this.cmbMaxSpeed_KeyDown);
			this.cmbMaxSpeed.KeyPress += new KeyPressEventHandler(this.cmbMaxSpeed_KeyPress);
			// 
			// rdbMaxSpeed
			// 
			resources.ApplyResources(this.rdbMaxSpeed, "rdbMaxSpeed");
			this.rdbMaxSpeed.Name = "rdbMaxSpeed";
			this.rdbMaxSpeed.UseVisualStyleBackColor = true;
			this.rdbMaxSpeed.CheckedChanged += new EventHandler(this.rdbMaxSpeed_CheckedChanged);
			// 
			// rdbUnlimited
			// 
			resources.ApplyResources(this.rdbUnlimited, "rdbUnlimited");
			this.rdbUnlimited.Checked = true;
			this.rdbUnlimited.Name = "rdbUnlimited";
			this.rdbUnlimited.TabStop = true;
			this.rdbUnlimited.UseVisualStyleBackColor = true;
			// 
			// BandwidthControl
			// 
			this.AutoScaleMode = AutoScaleMode.Inherit;
			this.Controls.Add(this.lblKBs);
			this.Controls.Add(this.cmbMaxSpeed);
			this.Controls.Add(this.rdbMaxSpeed);
			this.Controls.Add(this.rdbUnlimited);
			this.Controls.Add(this.flowLayoutPanel);
			this.Name = "BandwidthControl";
			resources.ApplyResources(this, "$this");
			this.flowLayoutPanel.ResumeLayout(false);
			this.flowLayoutPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
