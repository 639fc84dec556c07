/*
 * Lets the user pick a logging level and a log file path, then writes them into EngineSettings and
 * the logger. PreInit fills the level list and loads the current values. IsValid checks the path
 * and records an error message and an action key, and SetFocusToInvalidControl uses that key to
 * focus the path box. Validate stores the values. Choosing Off disables the path box, and IsValid
 * then skips the path check.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine;
using TorbeRo.Base;

namespace TorbeRo.Backup.Console.Controls.Options
{
	public class DiagnosticOptions : BaseOptions
	{
		private System.ComponentModel.IContainer components;
		private Label lblLoggingLevel;
		private ComboBox cmbLevels;
		private Button btnBrowse;
		private Label lblPath;
		private TextBox txtPath;
		private LinkLabel lnkView;
		private OpenFileDialog openFileDialog;

		public bool ShowLinkToLog
		{
			set { lnkView.Visible = value; }
		}

		public override bool IsInit
		{
			get { return true; }
		}

		public override bool IsChanged
		{
			// Always true, so these settings count as changed even when nothing was edited.
			get { return true; }
		}

		public override bool IsValid
		{
			get
			{
				// Reset first so a failure from an earlier call does not linger once the path is
				// filled in or disabled.
				m_isValid = true;

				if (!txtPath.Enabled)
					return true;

				if (!string.IsNullOrEmpty(txtPath.Text.Trim()))
					return true;

				m_isValid = false;
				m_errorMessage = Resources.strLogFileIsNotSpecified;
				// SetFocusToInvalidControl compares against this same key before moving focus to
				// the path box and selecting its text.
				m_actionIfInvalid = UiText.ResourceNames.iJ();
				return m_isValid;
			}
		}

		public DiagnosticOptions()
		{
			InitializeComponent();
		}

		public override void PreInit()
		{
			Log.Debug2(Resources.strLogApplyLoggingSettings);

			var listLogLevels = new List<LogLevelItem>();

			listLogLevels.Add(new LogLevelItem(LoggingLevel.Off));
			listLogLevels.Add(new LogLevelItem(LoggingLevel.Information));
			listLogLevels.Add(new LogLevelItem(LoggingLevel.Warning));
			
			// Error is listed only when it is already the configured level, so it can be kept but
			// not newly chosen here.
			if (EngineSettings.Instance.LoggingLevel == LoggingLevel.Error)
				listLogLevels.Add(new LogLevelItem(LoggingLevel.Error));
			
			cmbLevels.DataSource = listLogLevels;
			cmbLevels.DisplayMember = UiText.ResourceNames.ez();
			// IsEquivalentTo lets a configured Full or ReadOnlyOperations level select the
			// Information entry. A level with no matching entry makes Find return null.
			cmbLevels.SelectedItem = listLogLevels.Find(new LogLevelItem(EngineSettings.Instance.LoggingLevel).IsEquivalentTo);

			txtPath.Text = EngineSettings.Instance.LogFileName;
		}

		public override bool Validate()
		{
			EngineSettings.Instance.LoggingLevel = ((LogLevelItem) cmbLevels.SelectedItem).Level;
			EngineSettings.Instance.LogFileName = txtPath.Text;
			// Performs no checks and always returns true, because the path check lives in IsValid.
			TordaFenLogger.LogFileName = EngineSettings.Instance.LogFileName;
			return true;
		}

		public override void SetFocusToInvalidControl()
		{
			if (m_actionIfInvalid != null)
			{
				if (!(m_actionIfInvalid == UiText.ResourceNames.iJ()))
					return;

				txtPath.Focus();
				txtPath.SelectAll();
			}
		}

		private void cmbLevels_SelectedValueChanged(object sender, EventArgs e)
		{
			// With a DataSource and no ValueMember, SelectedValue is the list item itself, so it
			// can be cast to LogLevelItem.
			bool enabled = !((LogLevelItem)cmbLevels.SelectedValue).Level.Equals(LoggingLevel.Off);
			txtPath.Enabled = enabled;
			btnBrowse.Enabled = enabled;
		}

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			// Starts the dialog at the current path, and CheckFileExists is off so a log file that
			// does not exist yet can be chosen.
			openFileDialog.FileName = txtPath.Text;
			if (openFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				txtPath.Text = openFileDialog.FileName;
			}
		}

		private void lnkView_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// The nested dialog hides its own link so it cannot open another copy of itself.
			new Diagnostic {ShowLinkToLog = false}.ShowDialog(this);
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
			System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof (DiagnosticOptions));
			lblLoggingLevel = new Label();
			cmbLevels = new ComboBox();
			btnBrowse = new Button();
			lblPath = new Label();
			txtPath = new TextBox();
			lnkView = new LinkLabel();
			openFileDialog = new OpenFileDialog();
			((System.ComponentModel.ISupportInitialize) pictureBox).BeginInit();
			SuspendLayout();
			componentResourceManager.ApplyResources(lblDescription, "lblDescription");
			componentResourceManager.ApplyResources(line, "line");
			componentResourceManager.ApplyResources(lblLoggingLevel, "lblLoggingLevel");
			lblLoggingLevel.Name = "lblLoggingLevel";
			componentResourceManager.ApplyResources(cmbLevels, "cmbLevels");
			cmbLevels.DropDownStyle = ComboBoxStyle.DropDownList;
			cmbLevels.FormattingEnabled = true;
			cmbLevels.Name = "cmbLevels";
			cmbLevels.SelectedValueChanged += cmbLevels_SelectedValueChanged;
			componentResourceManager.ApplyResources(btnBrowse, "btnBrowse");
			btnBrowse.Name = "btnBrowse";
			btnBrowse.UseVisualStyleBackColor = true;
			btnBrowse.Click += btnBrowse_Click;
			componentResourceManager.ApplyResources(lblPath, "lblPath");
			lblPath.Name = "lblPath";
			componentResourceManager.ApplyResources(txtPath, "txtPath");
			txtPath.Name = "txtPath";
			componentResourceManager.ApplyResources(lnkView, "lnkView");
			lnkView.Name = "lnkView";
			lnkView.TabStop = true;
			lnkView.LinkClicked += lnkView_LinkClicked;
			openFileDialog.CheckFileExists = false;
			openFileDialog.CheckPathExists = false;
			componentResourceManager.ApplyResources(openFileDialog, "openFileDialog");
			AutoScaleMode = AutoScaleMode.Inherit;
			Controls.Add(lblLoggingLevel);
			Controls.Add(cmbLevels);
			Controls.Add(txtPath);
			Controls.Add(lblPath);
			Controls.Add(lnkView);
			Controls.Add(btnBrowse);
			Name = "DiagnosticOptions";
			componentResourceManager.ApplyResources(this, "$this");
			Controls.SetChildIndex(btnBrowse, 0);
			Controls.SetChildIndex(lnkView, 0);
			Controls.SetChildIndex(lblPath, 0);
			Controls.SetChildIndex(txtPath, 0);
			Controls.SetChildIndex(cmbLevels, 0);
			Controls.SetChildIndex(lblLoggingLevel, 0);
			Controls.SetChildIndex(pictureBox, 0);
			Controls.SetChildIndex(line, 0);
			Controls.SetChildIndex(lblDescription, 0);
			((System.ComponentModel.ISupportInitialize) pictureBox).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}

		/// <summary>
		/// Wraps a LoggingLevel for the combo box and caches its localized name at construction,
		/// which ToString returns.
		/// </summary>
		public class LogLevelItem
		{
			private readonly LoggingLevel level;
			private readonly string displayName;

			public LoggingLevel Level
			{
				get { return level; }
			}

			public LogLevelItem(LoggingLevel level)
			{
				this.displayName = SizeFormatter.ToLocalizedString(level);
				this.level = level;
			}

			/// <summary>
			/// True when the levels are equal, or when both are among Full, ReadOnlyOperations and
			/// Information, which share the single Information entry in the list.
			/// </summary>
			public bool IsEquivalentTo(LogLevelItem other)
			{
				if (Level.Equals(other.Level))
					return true;
				if (Level.Equals(LoggingLevel.Full) || Level.Equals(LoggingLevel.ReadOnlyOperations) || Level.Equals(LoggingLevel.Information))
				{
					if (other.Level.Equals(LoggingLevel.Full) || other.Level.Equals(LoggingLevel.ReadOnlyOperations) || other.Level.Equals(LoggingLevel.Information))
						return true;
				}
				return false;
			}

			public override string ToString()
			{
				return displayName;
			}
		}
	}
}
