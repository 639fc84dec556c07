using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Controls;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Shared.Controls;

namespace TorbeRo.Backup.Console.Controls
{
    /// <summary>
    /// A page of a tabbed settings dialog (BaseTabForm, EditStorageAccount): the dialog wires it
    /// (CustomTabControl, TabPage, PreInit, changed handler), asks IsValid (then ErrorMessage and
    /// SetFocusToInvalidControl), Validate and, when IsChanged, Save.
    /// </summary>
    public interface IConfigurationPage
    {
        System.Windows.Forms.TabControl CustomTabControl { get; set; }
        TabPage TabPage { get; set; }
        void PreInit();
        void AddChangedHandler(EventHandler handler);
        void OnValueChanged(object sender, EventArgs e);
        bool IsChanged { get; }
        bool IsValid { get; }
        string ErrorMessage { get; }
        void SetFocusToInvalidControl();
        bool Validate();
        bool Save();
    }

    /// <summary>A settings page that edits a storage account (its connection).</summary>
    public interface IConnectionHolder
    {
        BaseConnection Connection { get; set; }
    }
}

namespace TorbeRo.Backup.Console.Controls.Options
{
    /// <summary>An options page that holds the storage account edited by the account dialog.</summary>
    public interface IAccountFormHost : IConnectionHolder
    {
    }

    /// <summary>An options page of a storage provider that is reached through the provider registry.</summary>
    public interface IOptionControl : IConnectionHolder
    {
    }

    /// <summary>
    /// Base of the options pages. A page keeps its state in the protected fields: the edited
    /// connection, whether its input is valid, the error text and the control to focus
    /// (m_actionIfInvalid, a key SetFocusTo understands), and whether anything changed.
    /// </summary>
    public class BaseOptions : UserControl, IConfigurationPage, IConnectionHolder
    {
        protected BaseConnection m_connection;
        protected bool m_isValid = true;
        protected string m_errorMessage = string.Empty;
        protected string m_actionIfInvalid = string.Empty;
        protected bool m_changed;

        /// <summary>Values of m_actionIfInvalid: the control SetFocusToInvalidControl focuses.</summary>
        protected const string ActionIfInvalidAddress = "ActionIfInvalidAddress";
        protected const string ActionIfInvalidPort = "ActionIfInvalidPort";
        protected const string ActionIfInvalidDomen = "ActionIfInvalidDomen";
        protected const string ActionIfInvalidUser = "ActionIfInvalidUser";

        /// <summary>
        /// Header every page's InitializeComponent lays out: the page picture, its description and
        /// the line under them.
        /// </summary>
        protected PictureBox pictureBox = new PictureBox();
        protected Label lblDescription = new Label();
        protected Label line = new Label();
        private EventHandler changed;

        public BaseOptions()
        {
            pictureBox.Name = "pictureBox";
            pictureBox.Location = new Point(8, 8);
            pictureBox.Size = new Size(48, 48);
            pictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox.TabStop = false;
            lblDescription.Name = "lblDescription";
            lblDescription.Location = new Point(64, 8);
            lblDescription.Size = new Size(400, 48);
            line.Name = "line";
            line.BorderStyle = BorderStyle.Fixed3D;
            line.Location = new Point(8, 62);
            line.Size = new Size(456, 2);
            Controls.Add(pictureBox);
            Controls.Add(lblDescription);
            Controls.Add(line);
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual BaseConnection Connection
        {
            get { return m_connection; }
            set
            {
                m_connection = value;
                if (m_connection == null)
                    InitNewConnection();
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IsValid
        {
            get { return m_isValid; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ErrorMessage
        {
            get { return m_errorMessage; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IsChanged
        {
            get { return m_changed; }
            set { m_changed = value; }
        }

        /// <summary>Whether the page has loaded its values.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IsInit
        {
            get { return m_isInit; }
            set { m_isInit = value; }
        }

        private bool m_isInit = true;

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public System.Windows.Forms.TabControl CustomTabControl { get; set; }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TabPage TabPage { get; set; }

        /// <summary>Picture of the dialog's left banner for the provider of the account.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image LeftBannerImage { get; set; }

        /// <summary>Loads the page's values before the dialog is shown: fills the controls from the
        /// connection, then follows their edits.</summary>
        public virtual void PreInit()
        {
            UnsubscribeEvents();
            InitNewConnection();
            SubscribeEvents();
        }

        /// <summary>Checks the input once more before saving (may ask the user or a server).</summary>
        public virtual bool Validate()
        {
            return true;
        }

        /// <summary>Stores the page's values; the dialog calls it for a changed page.</summary>
        public virtual bool Save()
        {
            m_changed = false;
            return true;
        }

        public virtual void SetFocusToInvalidControl()
        {
            SetFocusTo(m_actionIfInvalid);
        }

        /// <summary>Focuses the control that m_actionIfInvalid names.</summary>
        public virtual void SetFocusTo(string control)
        {
        }

        /// <summary>Fills the page's controls from the connection (PreInit).</summary>
        protected virtual void InitNewConnection()
        {
        }

        protected virtual void SubscribeEvents()
        {
        }

        protected virtual void UnsubscribeEvents()
        {
        }

        public void AddChangedHandler(EventHandler handler)
        {
            changed += handler;
        }

        public void RemoveChangedHandler(EventHandler handler)
        {
            changed -= handler;
        }

        /// <summary>A value of the page changed: marks the page changed and tells the dialog.</summary>
        public virtual void OnValueChanged(object sender, EventArgs e)
        {
            m_changed = true;
            if (changed != null)
                changed(this, EventArgs.Empty);
        }

        protected virtual void OnCredentialsChanged(object sender, EventArgs e)
        {
            OnValueChanged(sender, e);
        }

        protected virtual void txtAccount_TextChanged(object sender, EventArgs e)
        {
            OnValueChanged(sender, e);
        }

        protected virtual void OnHelpLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
        }

        protected virtual void OnImportLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
        }
    }

    /// <summary>Values of m_actionIfInvalid shared by the account pages.</summary>
    public static class ActionIfInvalid
    {
        public const string SetFocusToDisplayName = "SetFocusToDisplayName";
    }

    /// <summary>
    /// Base of the account pages whose storage can be mapped as a virtual disk: they show
    /// warningVirtualDisk (placed by their InitializeComponent) when the driver is missing.
    /// </summary>
    public class BaseOptionsWithVirtualDiskPrompt : BaseOptions
    {
        protected WarningPrompt warningVirtualDisk;

        public BaseOptionsWithVirtualDiskPrompt()
        {
            warningVirtualDisk = new WarningPrompt();
            warningVirtualDisk.Name = "warningVirtualDisk";
            warningVirtualDisk.Visible = false;
            Controls.Add(warningVirtualDisk);
        }
    }
}
