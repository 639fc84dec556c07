/*
 * Dialog that collects customs manifest fields through Get/Set pairs over its text boxes,
 * checkboxes and a device-type list. Three required boxes gate the OK button through
 * tbTextChanged, which also runs when the dialog is first shown. Each of the two numeric boxes
 * keeps its last parseable text in a prev field, and its TextChanged handler puts that text back
 * when an edit stops parsing as a decimal. The constructor seeds those prev fields from the text
 * InitializeComponent loads.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Backup.Engine;
using TorbeRo.S3Client.ImportExport;

namespace TorbeRo.Backup.Console.Dialogs
{
	public class USCustomsManifestFields : BaseDialog
	{
        private IContainer components;
        private TextBox tbTaxpayerIDNumber;
        private TextBox tbCarrier;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label label6;
        private Label label7;
        private Label label8;
        private Label label9;
        private Label label10;
        private CheckBox cbIsTemporary;
        private CheckBox cbIsSSNprotected;
        private CheckBox cbIsDeviceUsed;
        private TextBox tbExportFee;
        private TextBox tbValueOfGoods;
        private ComboBox cbDeviceType;
        private Label label11;
        private Label label12;
        private TextBox tbFaultyDiskDeliveryAddress;
        private Label label13;

		public string GetContents()
		{
			return this.tbCarrier.Text;
		}

		public void SetContents(string value)
		{
			this.tbCarrier.Text = value;
		}

		public string GetReference()
		{
			return this.tbTaxpayerIDNumber.Text;
		}

		public void SetReference(string value)
		{
			this.tbTaxpayerIDNumber.Text = value;
		}

		public bool GetOptionChecked()
		{
			return this.cbIsDeviceUsed.Checked;
		}

		public void SetOptionChecked(bool value)
		{
			this.cbIsDeviceUsed.Checked = value;
		}

		public bool GetSecondOptionChecked()
		{
			return this.cbIsSSNprotected.Checked;
		}

		public void SetSecondOptionChecked(bool value)
		{
			this.cbIsSSNprotected.Checked = value;
		}

		public bool GetThirdOptionChecked()
		{
			return this.cbIsTemporary.Checked;
		}

		public void SetThirdOptionChecked(bool value)
		{
			this.cbIsTemporary.Checked = value;
		}

		/// <summary>
		/// Empty text reads as zero; Convert.ToDecimal throws on unparseable text. The TextChanged
		/// handlers can leave this box empty.
		/// </summary>
		public decimal GetWeight()
		{
			return string.IsNullOrEmpty(this.tbExportFee.Text) ? 0m : Convert.ToDecimal(this.tbExportFee.Text);
		}

		public void SetWeight(decimal value)
		{
			this.tbExportFee.Text = value.ToString();
		}

		/// <summary>
		/// Same rule as GetWeight: empty text reads as 0m, and other text goes through
		/// Convert.ToDecimal with the current culture, matching the decimal.TryParse check in
		/// tbValueOfGoods_TextChanged.
		/// </summary>
		public decimal GetValue()
		{
			return string.IsNullOrEmpty(this.tbValueOfGoods.Text) ? 0m : Convert.ToDecimal(this.tbValueOfGoods.Text);
		}

		public void SetValue(decimal value)
		{
			this.tbValueOfGoods.Text = value.ToString();
		}

        string prevExportFee = string.Empty, prevValueOfGoods = string.Empty;

        /// <summary>
        /// Index-parallel with the three items InitializeComponent adds to cbDeviceType: list
        /// position i maps to deviceTypes[i], so reordering either list changes which type is
        /// returned.
        /// </summary>
        DeviceTypes[] deviceTypes = new DeviceTypes[] { 
            DeviceTypes.Hdd, 
            DeviceTypes.VirtualDisk, 
            DeviceTypes.SeagateFreeAgent 
        };

        public USCustomsManifestFields()
		{
			this.InitializeComponent();
            // Must follow InitializeComponent, which creates the boxes and loads their initial
            // text; the baselines start as that text rather than as empty strings.
            this.prevExportFee = this.tbExportFee.Text;
            this.prevValueOfGoods = this.tbValueOfGoods.Text;
		}

		public string GetCustomsNumber()
		{
			return this.tbFaultyDiskDeliveryAddress.Text.Trim();
		}

		public void SetCustomsNumber(string value)
		{
			this.tbFaultyDiskDeliveryAddress.Text = value;
		}

        /// <summary>
        /// Gets Device Type.
        /// </summary>
        public DeviceTypes GetDeviceType()
        {
            // Requires a selection; with SelectedIndex -1 the array lookup throws
            // IndexOutOfRangeException.
            return this.deviceTypes[this.cbDeviceType.SelectedIndex];
        }

        /// <summary>
        /// Sets Device Type.
        /// </summary>
        public void SetDeviceType(DeviceTypes value)
        {
            // A value missing from deviceTypes leaves the current selection unchanged.
            for (int i = 0; i < this.deviceTypes.Length; i++)
            {
                if (this.deviceTypes[i] == value)
                {
                    this.cbDeviceType.SelectedIndex = i;
                    break;
                }
            }
        }

        private void tbExportFee_TextChanged(object sender, EventArgs e)
        {
            string target = this.tbExportFee.Text;
            // Empty text is accepted without updating prevExportFee, so clearing "12" and then
            // typing "a" restores "12".
            if (target != string.Empty)
            {
                decimal result;
                if (!decimal.TryParse(target, out result))
                {
                    // Only the constructor can leave an unparseable baseline, and putting it back
                    // would fail again, so the box and the baseline are cleared instead. Example:
                    // with baseline "12.5", typing "12.5x" takes the else branch. The box returns
                    // to "12.5" with the caret after its four characters, and the nested
                    // TextChanged parses that text and stores it again.
                    if (target == this.prevExportFee)
                    {
                        this.prevExportFee = string.Empty;
                        this.tbExportFee.Text = string.Empty;
                    }
                    else
                    {
                        this.tbExportFee.Text = this.prevExportFee;
                        this.tbExportFee.Select(this.prevExportFee.Length, 0);
                    }
                    return;
                }
                this.prevExportFee = target;
            }
        }

        /// <summary>
        /// Same revert logic as tbExportFee_TextChanged, applied to tbValueOfGoods and
        /// prevValueOfGoods.
        /// </summary>
        private void tbValueOfGoods_TextChanged(object sender, EventArgs e)
        {
            string target = this.tbValueOfGoods.Text;
            if (target != string.Empty)
            {
                decimal result;
                if (!decimal.TryParse(target, out result))
                {
                    if (target == this.prevValueOfGoods)
                    {
                        this.prevValueOfGoods = string.Empty;
                        this.tbValueOfGoods.Text = string.Empty;
                    }
                    else
                    {
                        this.tbValueOfGoods.Text = this.prevValueOfGoods;
                        this.tbValueOfGoods.Select(this.prevValueOfGoods.Length, 0);
                    }
                    return;
                }
                this.prevValueOfGoods = target;
            }
        }

        void tbTextChanged(object sender, EventArgs e)
        {
            // Lengths are untrimmed, so a box holding only spaces counts as filled; the numeric,
            // checkbox and device fields do not affect OK.
            this.btnOK.Enabled = (this.tbFaultyDiskDeliveryAddress.Text.Length > 0 && this.tbCarrier.Text.Length > 0 && this.tbTaxpayerIDNumber.Text.Length > 0);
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(USCustomsManifestFields));
            this.tbTaxpayerIDNumber = new TextBox();
            this.tbCarrier = new TextBox();
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.label4 = new Label();
            this.label5 = new Label();
            this.label6 = new Label();
            this.label7 = new Label();
            this.label8 = new Label();
            this.label9 = new Label();
            this.label10 = new Label();
            this.cbIsTemporary = new CheckBox();
            this.cbIsSSNprotected = new CheckBox();
            this.cbIsDeviceUsed = new CheckBox();
            this.tbExportFee = new TextBox();
            this.tbValueOfGoods = new TextBox();
            this.cbDeviceType = new ComboBox();
            this.label11 = new Label();
            this.label12 = new Label();
            this.tbFaultyDiskDeliveryAddress = new TextBox();
            this.label13 = new Label();
            this.ButtonsPanel.SuspendLayout();
            this.SuspendLayout();
            resources.ApplyResources(this.btnCancel, Localization.ResourceKeys.Dx());
            resources.ApplyResources(this.btnOK, Localization.ResourceKeys.DY());
            resources.ApplyResources(this.bottomLine, Localization.ResourceKeys.Dy());
            resources.ApplyResources(this.ButtonsPanel, Localization.ResourceKeys.DZ());
            resources.ApplyResources(this.tbTaxpayerIDNumber, Localization.ResourceKeys.LX());
            this.tbTaxpayerIDNumber.Name = Localization.ResourceKeys.LX();
            this.tbTaxpayerIDNumber.TextChanged += new EventHandler(this.tbTextChanged);
            resources.ApplyResources(this.tbCarrier, Localization.ResourceKeys.Lx());
            this.tbCarrier.Name = Localization.ResourceKeys.Lx();
            this.tbCarrier.TextChanged += new EventHandler(this.tbTextChanged);
            resources.ApplyResources(this.label1, Localization.ResourceKeys.LY());
            this.label1.Name = Localization.ResourceKeys.LY();
            resources.ApplyResources(this.label2, Localization.ResourceKeys.Ly());
            this.label2.Name = Localization.ResourceKeys.Ly();
            resources.ApplyResources(this.label3, Localization.ResourceKeys.LZ());
            this.label3.Name = Localization.ResourceKeys.LZ();
            resources.ApplyResources(this.label4, Localization.ResourceKeys.Lz());
            this.label4.Name = Localization.ResourceKeys.Lz();
            resources.ApplyResources(this.label5, Localization.ResourceKeys.lA());
            this.label5.Name = Localization.ResourceKeys.lA();
            resources.ApplyResources(this.label6, Localization.ResourceKeys.la());
            this.label6.Name = Localization.ResourceKeys.la();
            resources.ApplyResources(this.label7, Localization.ResourceKeys.lB());
            this.label7.Name = Localization.ResourceKeys.lB();
            resources.ApplyResources(this.label8, Localization.ResourceKeys.lb());
            this.label8.Name = Localization.ResourceKeys.lb();
            resources.ApplyResources(this.label9, Localization.ResourceKeys.lC());
            this.label9.Name = Localization.ResourceKeys.lC();
            resources.ApplyResources(this.label10, Localization.ResourceKeys.lc());
            this.label10.Name = Localization.ResourceKeys.lc();
            resources.ApplyResources(this.cbIsTemporary, Localization.ResourceKeys.lD());
            this.cbIsTemporary.Name = Localization.ResourceKeys.lD();
            this.cbIsTemporary.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.cbIsSSNprotected, Localization.ResourceKeys.ld());
            this.cbIsSSNprotected.Name = Localization.ResourceKeys.ld();
            this.cbIsSSNprotected.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.cbIsDeviceUsed, Localization.ResourceKeys.lE());
            this.cbIsDeviceUsed.Name = Localization.ResourceKeys.lE();
            this.cbIsDeviceUsed.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.tbExportFee, Localization.ResourceKeys.le());
            this.tbExportFee.Name = Localization.ResourceKeys.le();
            this.tbExportFee.TextChanged += new EventHandler(this.tbExportFee_TextChanged);
            resources.ApplyResources(this.tbValueOfGoods, Localization.ResourceKeys.lF());
            this.tbValueOfGoods.Name = Localization.ResourceKeys.lF();
            this.tbValueOfGoods.TextChanged += new EventHandler(this.tbValueOfGoods_TextChanged);
            this.cbDeviceType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbDeviceType.FormattingEnabled = true;
            this.cbDeviceType.Items.AddRange(new object[] {
                resources.GetString(Localization.ResourceKeys.lf()),
                resources.GetString(Localization.ResourceKeys.lG()),
                resources.GetString(Localization.ResourceKeys.lg())
            });
            resources.ApplyResources(this.cbDeviceType, Localization.ResourceKeys.lH());
            this.cbDeviceType.Name = Localization.ResourceKeys.lH();
            resources.ApplyResources(this.label11, Localization.ResourceKeys.lh());
            this.label11.Name = Localization.ResourceKeys.lh();
            resources.ApplyResources(this.label12, Localization.ResourceKeys.lI());
            this.label12.Name = Localization.ResourceKeys.lI();
            resources.ApplyResources(this.tbFaultyDiskDeliveryAddress, Localization.ResourceKeys.li());
            this.tbFaultyDiskDeliveryAddress.Name = Localization.ResourceKeys.li();
            this.tbFaultyDiskDeliveryAddress.TextChanged += new EventHandler(this.tbTextChanged);
            resources.ApplyResources(this.label13, Localization.ResourceKeys.lJ());
            this.label13.Name = Localization.ResourceKeys.lJ();
            resources.ApplyResources(this, Localization.ResourceKeys.bY());
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.cbDeviceType);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.tbFaultyDiskDeliveryAddress);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.tbValueOfGoods);
            this.Controls.Add(this.tbExportFee);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.cbIsTemporary);
            this.Controls.Add(this.cbIsSSNprotected);
            this.Controls.Add(this.cbIsDeviceUsed);
            this.Controls.Add(this.tbTaxpayerIDNumber);
            this.Controls.Add(this.tbCarrier);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label7);
            this.Name = Localization.ResourceKeys.lj();
            this.Shown += new EventHandler(this.tbTextChanged);
            this.Controls.SetChildIndex(this.ButtonsPanel, 0);
            this.Controls.SetChildIndex(this.label7, 0);
            this.Controls.SetChildIndex(this.label6, 0);
            this.Controls.SetChildIndex(this.label5, 0);
            this.Controls.SetChildIndex(this.label4, 0);
            this.Controls.SetChildIndex(this.label3, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.tbCarrier, 0);
            this.Controls.SetChildIndex(this.tbTaxpayerIDNumber, 0);
            this.Controls.SetChildIndex(this.cbIsDeviceUsed, 0);
            this.Controls.SetChildIndex(this.cbIsSSNprotected, 0);
            this.Controls.SetChildIndex(this.cbIsTemporary, 0);
            this.Controls.SetChildIndex(this.label10, 0);
            this.Controls.SetChildIndex(this.label9, 0);
            this.Controls.SetChildIndex(this.label8, 0);
            this.Controls.SetChildIndex(this.tbExportFee, 0);
            this.Controls.SetChildIndex(this.tbValueOfGoods, 0);
            this.Controls.SetChildIndex(this.label13, 0);
            this.Controls.SetChildIndex(this.tbFaultyDiskDeliveryAddress, 0);
            this.Controls.SetChildIndex(this.label12, 0);
            this.Controls.SetChildIndex(this.label11, 0);
            this.Controls.SetChildIndex(this.cbDeviceType, 0);
            this.ButtonsPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
	}
}
