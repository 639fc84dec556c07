using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TorbeRo.Backup.Console.Controls.Options
{
    /// <summary>
    /// Cost estimates tab of the storage account editor: whether the overview shows an estimated
    /// storage cost, the price per GB it uses, and an optional threshold above which the estimate
    /// is shown in red (SpaceUsed). The editor copies these values to and from the connection.
    /// </summary>
    public class CostEstimatesOptions : BaseOptions
    {
        private CheckBox chkEnableCostEstimates;
        private Label lblPricePerGB;
        private NumericUpDown numPricePerGB;
        private CheckBox chkEnableCostThreshold;
        private NumericUpDown numCostThreshold;

        public CostEstimatesOptions()
        {
            InitializeComponent();
        }

        [Localizable(false)]
        public bool EnableCostEstimates
        {
            get { return chkEnableCostEstimates.Checked; }
            // UpdateEnabled is called here too, because assigning the current value raises no
            // CheckedChanged.
            set { chkEnableCostEstimates.Checked = value; UpdateEnabled(); }
        }

        [Localizable(false)]
        public double PricePerGB
        {
            get { return (double)numPricePerGB.Value; }
            set { numPricePerGB.Value = Clamp(numPricePerGB, value); }
        }

        [Localizable(false)]
        public bool EnableCostThreshold
        {
            get { return chkEnableCostThreshold.Checked; }
            set { chkEnableCostThreshold.Checked = value; UpdateEnabled(); }
        }

        [Localizable(false)]
        public double CostThreshold
        {
            get { return (double)numCostThreshold.Value; }
            set { numCostThreshold.Value = Clamp(numCostThreshold, value); }
        }

        /// <summary>
        /// Values outside the box's range are pulled to its bounds, because NumericUpDown.Value
        /// throws on them. For example, 2500 becomes 1000 for the price. The decimal cast throws
        /// for NaN, infinity or values beyond the decimal range.
        /// </summary>
        static decimal Clamp(NumericUpDown box, double value)
        {
            decimal d = (decimal)value;
            return Math.Max(box.Minimum, Math.Min(box.Maximum, d));
        }

        /// <summary>
        /// The threshold box is enabled only when both boxes are checked. Unchecking estimates
        /// disables everything beneath it but keeps the values.
        /// </summary>
        private void UpdateEnabled()
        {
            numPricePerGB.Enabled = chkEnableCostEstimates.Checked;
            chkEnableCostThreshold.Enabled = chkEnableCostEstimates.Checked;
            numCostThreshold.Enabled = chkEnableCostEstimates.Checked && chkEnableCostThreshold.Checked;
        }

        /// <summary>
        /// Shared by both check boxes.
        /// </summary>
        private void OnCheckedChanged(object sender, EventArgs e)
        {
            UpdateEnabled();
            OnValueChanged(sender, e);
        }

        private void InitializeComponent()
        {
            chkEnableCostEstimates = new CheckBox();
            lblPricePerGB = new Label();
            numPricePerGB = new NumericUpDown();
            chkEnableCostThreshold = new CheckBox();
            numCostThreshold = new NumericUpDown();
            ((ISupportInitialize)numPricePerGB).BeginInit();
            ((ISupportInitialize)numCostThreshold).BeginInit();
            SuspendLayout();
            chkEnableCostEstimates.AutoSize = true;
            chkEnableCostEstimates.Location = new Point(12, 12);
            chkEnableCostEstimates.Name = "chkEnableCostEstimates";
            chkEnableCostEstimates.Text = "chkEnableCostEstimates";
            chkEnableCostEstimates.CheckedChanged += OnCheckedChanged;
            lblPricePerGB.AutoSize = true;
            lblPricePerGB.Location = new Point(30, 44);
            lblPricePerGB.Name = "lblPricePerGB";
            lblPricePerGB.Text = "lblPricePerGB";
            numPricePerGB.DecimalPlaces = 3;
            numPricePerGB.Increment = 0.001m;
            numPricePerGB.Maximum = 1000m;
            numPricePerGB.Location = new Point(200, 42);
            numPricePerGB.Name = "numPricePerGB";
            numPricePerGB.Size = new Size(90, 20);
            numPricePerGB.ValueChanged += OnValueChanged;
            chkEnableCostThreshold.AutoSize = true;
            chkEnableCostThreshold.Location = new Point(30, 74);
            chkEnableCostThreshold.Name = "chkEnableCostThreshold";
            chkEnableCostThreshold.Text = "chkEnableCostThreshold";
            chkEnableCostThreshold.CheckedChanged += OnCheckedChanged;
            numCostThreshold.DecimalPlaces = 2;
            numCostThreshold.Increment = 0.01m;
            numCostThreshold.Maximum = 1000000m;
            numCostThreshold.Location = new Point(200, 72);
            numCostThreshold.Name = "numCostThreshold";
            numCostThreshold.Size = new Size(90, 20);
            numCostThreshold.ValueChanged += OnValueChanged;
            Controls.Add(chkEnableCostEstimates);
            Controls.Add(lblPricePerGB);
            Controls.Add(numPricePerGB);
            Controls.Add(chkEnableCostThreshold);
            Controls.Add(numCostThreshold);
            Name = "CostEstimatesOptions";
            Size = new Size(400, 120);
            ((ISupportInitialize)numPricePerGB).EndInit();
            ((ISupportInitialize)numCostThreshold).EndInit();
            ResumeLayout(false);
            PerformLayout();
            UpdateEnabled();
        }
    }
}
