/*
 * A white tile that shows a 32×32 picture, a link label and a one-pixel separator, all laid out in
 * code. The image and text setters store the value in a field and push it into the picture box or
 * link label. Clicking either the picture or the link raises one handler chain held in Whslclick.
 * Handlers join or leave it through LinkClicked or AddClicked/RemoveClicked, which update it with
 * a compare-and-swap loop. The link colour changes while the pointer is over it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TorbeRo.Backup.Console.Controls
{
    [Browsable(true)]
    [Localizable(true)]
    public class WHSSettingsLinkControl : UserControl
    {
        /// <summary>
        /// The getters return these fields, not the child controls' values.
        /// </summary>
        private Image picImage;

        private string lblName;

        /// <summary>
        /// The single chain behind LinkClicked, invoked by both click paths.
        /// </summary>
        private EventHandler Whslclick;

        private IContainer components;

        private PictureBox pictureBox;

        private Label line;

        private LinkLabel lnkName;

        public WHSSettingsLinkControl()
        {
            InitializeComponent();
        }

        [Browsable(true)]
        [Localizable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Image BannerImage
        {
            get { return picImage; }
            set
            {
                picImage = value;
                pictureBox.Image = value;
            }
        }

        [Browsable(true)]
        [Localizable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string LinkText
        {
            get { return lblName; }
            set
            {
                lblName = value;
                lnkName.Text = value;
            }
        }

        /// <summary>The link's text (LinkText).</summary>
        public override string Text
        {
            // LinkText stays null until it is set, so Text then returns an empty string while the
            // label still shows the "label1" set in InitializeComponent.
            get { return LinkText ?? string.Empty; }
            set { LinkText = value; }
        }

        /// <summary>The picture beside the link (BannerImage).</summary>
        public Image Image
        {
            get { return BannerImage; }
            set { BannerImage = value; }
        }

        /// <summary>Raised when the link or its picture is clicked (AddClicked, RemoveClicked).</summary>
        public event EventHandler LinkClicked
        {
            add { AddClicked(value); }
            remove { RemoveClicked(value); }
        }

        /// <summary>
        /// CompareExchange stores the combined chain only if the field still holds the chain that
        /// was read; otherwise it returns the newer chain and the loop combines again. For example,
        /// if another thread adds a handler between the read and the swap, the values mismatch and
        /// the retry includes that handler. A null handler combines to the unchanged chain.
        /// </summary>
        public void AddClicked(EventHandler Handler)
        {
            EventHandler currentHandler = Whslclick;
            EventHandler prevHandler;
            do
            {
                prevHandler = currentHandler;
                var newHandler = (EventHandler)Delegate.Combine(prevHandler, Handler);
                currentHandler = System.Threading.Interlocked.CompareExchange(ref Whslclick, newHandler, prevHandler);
            } while (currentHandler != prevHandler);
        }


        /// <summary>
        /// Removing a handler that is not in the chain leaves it unchanged; removing the last one
        /// sets the field to null.
        /// </summary>
        public void RemoveClicked(EventHandler Handler)
        {
            EventHandler currentHandler = Whslclick;
            EventHandler prevHandler;
            do
            {
                prevHandler = currentHandler;
                var newHandler = (EventHandler) Delegate.Remove(prevHandler, Handler);
                currentHandler = System.Threading.Interlocked.CompareExchange(ref Whslclick, newHandler, prevHandler);
            } while (currentHandler != prevHandler);
        }


        /// <summary>
        /// Both click paths send this control and empty arguments, so subscribers never see the
        /// link label's click arguments.
        /// </summary>
        private void OnWhslClick(object sender, EventArgs e)
        {
            if (Whslclick != null)
                Whslclick(this, EventArgs.Empty);
        }

        private void OnLnkWhslClick(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (Whslclick != null)
                Whslclick(this, EventArgs.Empty);
        }

        /// <summary>
        /// The cast assumes a LinkLabel sender; only lnkName is wired to these handlers.
        /// </summary>
        private void OnMouseEnter(object sender, EventArgs e)
        {
            ((LinkLabel)sender).LinkColor = Color.FromArgb(0, 27, 60);
        }

        private void OnMouseLeave(object sender, EventArgs e)
        {
            ((LinkLabel)sender).LinkColor = Color.FromArgb(0, 88, 194);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }
        
        private void InitializeComponent()
        {
            this.pictureBox = new PictureBox();
            this.line = new Label();
            lnkName = new LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox
            // 
            this.pictureBox.ImeMode = ImeMode.NoControl;
            this.pictureBox.Location = new Point(0, 0);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new Size(32, 32);
            this.pictureBox.TabIndex = 12;
            this.pictureBox.TabStop = false;
            this.pictureBox.Click += OnWhslClick;
            // 
            // label1
            // 
            this.line.BackColor = Color.FromArgb(232, 232, 232);
            this.line.ImeMode = ImeMode.NoControl;
            this.line.Location = new Point(46, 32);
            this.line.Name = "label1";
            this.line.Size = new Size(142, 1);
            this.line.TabIndex = 1;
            // 
            // lkName
            // 
            lnkName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            lnkName.Font = new Font("Segoe UI", 9.75F);
            lnkName.ImeMode = ImeMode.NoControl;
            lnkName.LinkBehavior = LinkBehavior.NeverUnderline;
            lnkName.LinkColor = Color.FromArgb(0, 88, 194);
            lnkName.Location = new Point(43, 7);
            lnkName.Name = "lkName";
            lnkName.Size = new Size(266, 16);
            lnkName.TabIndex = 0;
            lnkName.TabStop = true;
            lnkName.Text = "label1";
            lnkName.LinkClicked += OnLnkWhslClick;
            lnkName.MouseEnter += OnMouseEnter;
            lnkName.MouseLeave += OnMouseLeave;
            // 
            // WHSSettingsLinkControl
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.BackColor = Color.White;
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.line);
            this.Controls.Add(lnkName);
            this.Name = "WHSSettingsLinkControl";
            this.Size = new Size(315, 38);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
