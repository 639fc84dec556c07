/*
 * Shows a packing slip over a background image and prints or previews it. Print and Preview each
 * build a new PrintDocument whose PrintPage handler, IteratePage, copies the print image into a
 * bitmap, draws the text of the form's fields into fixed rectangles on it, then scales the bitmap
 * into the page margins. Callers fill the read-only footer fields and the body label through the
 * Set… methods or the aliases at the end. The created-date box is set to today's date at
 * construction.
 */
namespace TorbeRo.Backup.Console.Dialogs
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Drawing.Printing;
    using System.Windows.Forms;
    using Properties;

    public class PrintPackingSlip : Form
    {
        #region Components

        private IContainer components;
        private ToolStrip m_toolStrip;
        private ToolStripButton m_btnPrint;
        private TextBox m_dCustomerOrder;
        private Panel m_panel;
        private TextBox m_dateCreated;
        private TextBox m_dProductName;
        private TextBox m_dContactName;
        /// <summary>
        /// m_dKey and m_dContactPhone are read-only, so only SetFooterLeftText and
        /// SetFooterRightText change them.
        /// </summary>
        private TextBox m_dKey;
        private TextBox m_dContactPhone;
        private LinkLabel m_packingSlipUrl;
        private ToolStripButton m_btnPreview;
        /// <summary>
        /// This is a Label rather than a TextBox, so the body text is set only in code.
        /// </summary>
        private Label m_dContactEmail;
        #endregion

        /// <summary>
        /// Null is stored as an empty string; SetBodyText does not map null this way.
        /// </summary>
        public void SetFooterLeftText(string text)
        {
            m_dKey.Text = text ?? string.Empty;
        }

        public void SetFooterRightText(string text)
        {
            m_dContactPhone.Text = text ?? string.Empty;
        }

        public void SetBodyText(string text)
        {
            m_dContactEmail.Text = text;
        }

        /// <summary>
        /// Created once per form and reused for every field on each printed page.
        /// </summary>
        readonly Font m_font = new Font(Localization.ResourceKeys.DB(), 16, FontStyle.Bold);
        readonly Brush m_brush = Brushes.Black;

        public PrintPackingSlip()
        {
            InitializeComponent();

            // Uses the current culture's short date format. The box stays editable, and whatever
            // it holds when printing starts is what gets printed.
            m_dateCreated.Text = DateTime.Now.ToShortDateString();
        }

        #region IteratePage
        /// <summary>
        /// Rectangles are in pixels of the print image. The left column starts at x 31 and is 380
        /// wide; the right column starts at x 416 and is 742 wide. They sit on rows at y 653, 833
        /// and 1008, each 55 high. HasMorePages is never set here, so one page is printed.
        /// </summary>
        void IteratePage(object sender, PrintPageEventArgs e)
        {
            Bitmap memoryImage = new Bitmap(Resources.packingslip_print.Width, Resources.packingslip_print.Height,
                PixelFormat.Format32bppArgb);

            Graphics g = Graphics.FromImage(memoryImage);
            g.DrawImage(Resources.packingslip_print, 0, 0, Resources.packingslip_print.Width,
                Resources.packingslip_print.Height);
            StringFormat stringFormat = new StringFormat();
            stringFormat.Alignment = StringAlignment.Center;
            stringFormat.LineAlignment = StringAlignment.Center;
            stringFormat.Trimming = StringTrimming.None;

            RectangleF rectStr = new RectangleF(31, 653, 380, 55);
            g.DrawString(m_dateCreated.Text, m_font, m_brush, rectStr, stringFormat);

            // A Rectangle converts implicitly to RectangleF, so the later assignments can reuse
            // rectStr.
            rectStr = new Rectangle(416, 653, 742, 55);
            g.DrawString(m_dCustomerOrder.Text, m_font, m_brush, rectStr, stringFormat);

            rectStr = new Rectangle(31, 833, 380, 55);
            g.DrawString(m_dProductName.Text, m_font, m_brush, rectStr, stringFormat);

            rectStr = new Rectangle(416, 833, 742, 55);
            g.DrawString(m_dContactName.Text, m_font, m_brush, rectStr, stringFormat);

            rectStr = new Rectangle(31, 1008, 380, 55);
            g.DrawString(m_dKey.Text, m_font, m_brush, rectStr, stringFormat);

            rectStr = new Rectangle(416, 1008, 742, 55);
            g.DrawString(m_dContactPhone.Text, m_font, m_brush, rectStr, stringFormat);

            // The body is left-aligned but still vertically centred, because only Alignment
            // changes.
            stringFormat.Alignment = StringAlignment.Near;
            rectStr = new Rectangle(367, 379, 762, 161);
            g.DrawString(m_dContactEmail.Text, m_font, m_brush, rectStr, stringFormat);

            // Fit and position image.
            int width;
            int height;
            Rectangle imageRect;
            Rectangle printArea = e.MarginBounds;
            width = printArea.Width;
            height = e.MarginBounds.Height;
            imageRect = e.MarginBounds;

            // A single factor scales both sides, so the aspect ratio is kept: a portrait margin
            // area is filled across its width, otherwise down its height. For example, a 1300×1700
            // bitmap in a 650×900 margin gives factor 2 and a 650×850 image at the margin's
            // top-left.
            if (height > width)
            {
                float factor = (float)memoryImage.Width / width;
                imageRect.Height = (int) (memoryImage.Height / factor);
            }
            else
            {
                float factor = (float)memoryImage.Height / height;
                imageRect.Width = (int)(memoryImage.Width / factor);
            }

            e.Graphics.DrawImage(memoryImage, imageRect);
        }
        #endregion

        private void m_btnPrint_Click(object sender, EventArgs e)
        {
            // Each click creates a fresh document, so handlers never pile up on one instance.
            PrintDocument pd = new PrintDocument();
            pd.PrintPage += new PrintPageEventHandler(IteratePage);

            PrintDialog printDlg = new PrintDialog();
            printDlg.Document = pd;
            if (printDlg.ShowDialog(this) == DialogResult.OK)
            {
                pd.Print();
            }
        }

        private void m_btnPreview_Click(object sender, EventArgs e)
        {
            PrintDocument pd = new PrintDocument();
            pd.PrintPage += new PrintPageEventHandler(IteratePage);

            // Preview renders through the same IteratePage, so it matches the printed output.
            PrintPreviewDialog printPreviewDialog = new PrintPreviewDialog();
            printPreviewDialog.ShowIcon = false;
            printPreviewDialog.ShowInTaskbar = false;
            printPreviewDialog.StartPosition = FormStartPosition.CenterParent;
            printPreviewDialog.Document = pd;
            printPreviewDialog.ShowDialog(this);
        }

        private void m_packingSlipUrl_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // A failure to open the link is logged with the same string and is not shown to the
            // user.
            try
            {
                System.Diagnostics.Process.Start(Localization.ResourceKeys.Lo());
            }
            catch (Exception ex)
            {
                Log.ErrorWithException(Localization.ResourceKeys.Lo(), ex);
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrintPackingSlip));
            this.m_toolStrip = new System.Windows.Forms.ToolStrip();
            this.m_btnPrint = new System.Windows.Forms.ToolStripButton();
            this.m_btnPreview = new System.Windows.Forms.ToolStripButton();
            this.m_panel = new System.Windows.Forms.Panel();
            this.m_dContactEmail = new System.Windows.Forms.Label();
            this.m_packingSlipUrl = new System.Windows.Forms.LinkLabel();
            this.m_dProductName = new System.Windows.Forms.TextBox();
            this.m_dContactName = new System.Windows.Forms.TextBox();
            this.m_dKey = new System.Windows.Forms.TextBox();
            this.m_dContactPhone = new System.Windows.Forms.TextBox();
            this.m_dateCreated = new System.Windows.Forms.TextBox();
            this.m_dCustomerOrder = new System.Windows.Forms.TextBox();
            this.m_toolStrip.SuspendLayout();
            this.m_panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_toolStrip
            // 
            this.m_toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_btnPrint,
            this.m_btnPreview});
            resources.ApplyResources(this.m_toolStrip, Localization.ResourceKeys.bn());
            this.m_toolStrip.Name = Localization.ResourceKeys.bn();
            // 
            // m_btnPrint
            // 
            this.m_btnPrint.Image = global::TorbeRo.Backup.Console.Properties.Resources.print;
            resources.ApplyResources(this.m_btnPrint, Localization.ResourceKeys.LP());
            this.m_btnPrint.Name = Localization.ResourceKeys.LP();
            this.m_btnPrint.Click += new System.EventHandler(this.m_btnPrint_Click);
            // 
            // m_btnPreview
            // 
            this.m_btnPreview.Image = global::TorbeRo.Backup.Console.Properties.Resources.search;
            resources.ApplyResources(this.m_btnPreview, Localization.ResourceKeys.Lp());
            this.m_btnPreview.Name = Localization.ResourceKeys.Lp();
            this.m_btnPreview.Click += new System.EventHandler(this.m_btnPreview_Click);
            // 
            // m_panel
            // 
            this.m_panel.BackgroundImage = global::TorbeRo.Backup.Console.Properties.Resources.packingslip_background;
            resources.ApplyResources(this.m_panel, Localization.ResourceKeys.dm());
            this.m_panel.Controls.Add(this.m_dContactEmail);
            this.m_panel.Controls.Add(this.m_packingSlipUrl);
            this.m_panel.Controls.Add(this.m_dProductName);
            this.m_panel.Controls.Add(this.m_dContactName);
            this.m_panel.Controls.Add(this.m_dKey);
            this.m_panel.Controls.Add(this.m_dContactPhone);
            this.m_panel.Controls.Add(this.m_dateCreated);
            this.m_panel.Controls.Add(this.m_dCustomerOrder);
            this.m_panel.Name = Localization.ResourceKeys.dm();
            // 
            // m_dContactEmail
            // 
            this.m_dContactEmail.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.m_dContactEmail, Localization.ResourceKeys.Jc());
            this.m_dContactEmail.Name = Localization.ResourceKeys.Jc();
            // 
            // m_packingSlipUrl
            // 
            resources.ApplyResources(this.m_packingSlipUrl, Localization.ResourceKeys.LQ());
            this.m_packingSlipUrl.BackColor = System.Drawing.Color.White;
            this.m_packingSlipUrl.Name = Localization.ResourceKeys.LQ();
            this.m_packingSlipUrl.TabStop = true;
            this.m_packingSlipUrl.UseCompatibleTextRendering = true;
            this.m_packingSlipUrl.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_packingSlipUrl_LinkClicked);
            // 
            // m_dProductName
            // 
            this.m_dProductName.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.m_dProductName, Localization.ResourceKeys.Lq());
            this.m_dProductName.Name = Localization.ResourceKeys.Lq();
            // 
            // m_dContactName
            // 
            this.m_dContactName.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.m_dContactName, Localization.ResourceKeys.LR());
            this.m_dContactName.Name = Localization.ResourceKeys.LR();
            // 
            // m_dKey
            // 
            this.m_dKey.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.m_dKey, Localization.ResourceKeys.Lr());
            this.m_dKey.Name = Localization.ResourceKeys.Lr();
            this.m_dKey.ReadOnly = true;
            // 
            // m_dContactPhone
            // 
            this.m_dContactPhone.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.m_dContactPhone, Localization.ResourceKeys.LS());
            this.m_dContactPhone.Name = Localization.ResourceKeys.LS();
            this.m_dContactPhone.ReadOnly = true;
            // 
            // m_dateCreated
            // 
            this.m_dateCreated.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.m_dateCreated, Localization.ResourceKeys.Ls());
            this.m_dateCreated.Name = Localization.ResourceKeys.Ls();
            // 
            // m_dCustomerOrder
            // 
            this.m_dCustomerOrder.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.m_dCustomerOrder, Localization.ResourceKeys.LT());
            this.m_dCustomerOrder.Name = Localization.ResourceKeys.LT();
            // 
            // PrintPackingSlip
            // 
            resources.ApplyResources(this, Localization.ResourceKeys.bY());
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_panel);
            this.Controls.Add(this.m_toolStrip);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = Localization.ResourceKeys.Lt();
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.m_toolStrip.ResumeLayout(false);
            this.m_toolStrip.PerformLayout();
            this.m_panel.ResumeLayout(false);
            this.m_panel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        // The names the plan control calls.
        public void SetDeviceID(string text) => SetFooterLeftText(text);
        /// <summary>
        /// Each alias forwards to the matching setter and inherits its null handling: the job ID
        /// fills the right footer, and the address fills the body.
        /// </summary>
        public void SetJobID(string text) => SetFooterRightText(text);
        public void SetAddress(string text) => SetBodyText(text);
    }
}
