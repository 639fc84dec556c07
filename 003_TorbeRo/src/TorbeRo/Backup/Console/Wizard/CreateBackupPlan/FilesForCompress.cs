/*
 * A wizard page that collects the encryption algorithm and key size, the file types to compress,
 * and cloud storage options, on top of the Encryption base page. The constructor builds a fixed
 * list of algorithm and key-size pairs and binds it to the combo box, so the algorithm and
 * key-size getters read whichever item is selected. ApplyConnectionSettings must be called before
 * UseRRS, UseSSE or the summary are read, because they read the connection it stores. That method
 * shows or enables options according to the connection's capabilities, then refreshes the
 * dependent encryption controls. Compression counts as on exactly when the file-type control holds
 * a filter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Utils;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Console.Wizard.Common;
using TorbeRo.Base.Encryption;
using System.Windows.Forms;
using TorbeRo.Base;

namespace TorbeRo.Backup.Console.Wizard.CreateBackupPlan
{
	public class FilesForCompress : Encryption
	{
		// it is set using 'ApplyConnectionSettings' method
		protected BaseConnection m_connection;

		/// <summary>
		/// An immutable pair of algorithm and key size; Name is the text the combo box shows for
		/// it.
		/// </summary>
		private class EncryptionLevel
		{
			readonly EncryptionAlgorithm m_algorithm = EncryptionAlgorithm.Rijndael;
			readonly int m_keySize = 128;

			public string Name
			{
				get
				{
					int keySize = m_keySize;
					// TripleDES entries store 128 and 192 but are shown with 112 and 168 bits;
					// other algorithms show the stored size, e.g. Blowfish 72 shows 72.
					if (m_algorithm == EncryptionAlgorithm.TripleDES && m_keySize == 128)
					{
						keySize = 112;
					}
					else if (m_algorithm == EncryptionAlgorithm.TripleDES)
					{
						keySize = 168;
					}
					return m_algorithm.GetString() + " " + keySize + " " + Resources.strBit;
				}
			}

			public EncryptionAlgorithm Algorithm
			{
				get { return m_algorithm; }
			}

			public int KeySize
			{
				get { return m_keySize; }
			}

			public EncryptionLevel(EncryptionAlgorithm algorithm, int keySize)
			{
				m_algorithm = algorithm;
				m_keySize = keySize;
			}

			/// <summary>
			/// Used as the predicate for List.Find in SelectAlgorithm.
			/// </summary>
			public bool Matches(EncryptionLevel level)
			{
				return Algorithm == level.Algorithm &&
					KeySize == level.KeySize;
			}
		}

		public virtual bool CompressionIsEnabled
		{
			get
			{
				return specifyFileTypes.Filter != null;
			}
			set
			{
				// Setting true leaves the filter as it is; only false clears it.
				if (!value)
				{
					specifyFileTypes.Filter = null;
				}
			}
		}

		private EncryptionAlgorithm m_algorithm;
		private int m_keySize;
		private readonly List<EncryptionLevel> m_levels;

		public FilesFilter Filter
		{
			get
			{
				FilesFilter filter = specifyFileTypes.Filter;
				return filter;
			}
			set
			{
				specifyFileTypes.Filter = value;
			}
		}

		/// <summary>
		/// Type of encryption algorithm
		/// </summary>
		public EncryptionAlgorithm EncryptionAlgorithm
		{
			// The constructor selects index 0, so this reads Rijndael until a setter selects
			// another entry.
			get { return ((EncryptionLevel) cmbAlgorithm.SelectedItem).Algorithm; }
			set
			{
				m_algorithm = value;
				// The combo is reselected only once both values are usable; m_keySize starts at 0.
				// Example: setting Blowfish skips the reselection, then setting key size 72
				// selects Blowfish 72.
				if (m_algorithm != EncryptionAlgorithm.NotEncrypted && 
					m_keySize > 0)
				{
					SelectAlgorithm();
				}
			}
		}

		/// <summary>
		/// Key size
		/// </summary>
		public int EncryptionKeySize
		{
			get { return ((EncryptionLevel) cmbAlgorithm.SelectedItem).KeySize; }
			set
			{
				m_keySize = value;
				if (m_algorithm != EncryptionAlgorithm.NotEncrypted && 
					m_keySize > 0)
				{
					SelectAlgorithm();
				}
			}
		}

		public override string SummaryText
		{
			get
			{
				// The base summary comes first, then the encryption lines, then a compression
				// section header.
				string summaryText = base.SummaryText + Environment.NewLine;

				if (chkEnableEncryption.Checked && chkEnableEncryption.Enabled)
				{
					summaryText += Resources.strEncryption + Environment.NewLine +
						Resources.strEncryptionAlgorithm + ": " + cmbAlgorithm.Text + Environment.NewLine;
				}

				summaryText += Resources.strCompressionOptions + Environment.NewLine;

				// With no filter, the summary ends with the do-not-compress line.
				if (!CompressionIsEnabled)
				{
					return summaryText + Resources.strDoNotCompressFiles;
				}

				// All adds a compress-all line, DontSpecify adds nothing after the header, and any
				// other type lists the joined filters.
				switch (specifyFileTypes.Filter.FilterType)
				{
					case FilterTypes.All:
						return summaryText + Resources.strCompressAllFiles;
					case FilterTypes.DontSpecify:
						break;
					default:
						summaryText += Resources.strCompressFileTypes +
									   specifyFileTypes.Filter.Filters.JoinFilters();
						break;
				}
				return summaryText;
			}
		}

		public override bool IsValid
		{
			get
			{
				return specifyFileTypes.IsValid && base.IsValid;
			}
		}

		public bool UseRRS
		{
			// This is false whenever the connection lacks RRS support, even if the box is checked.
			get { return chkUseRRS.Checked && m_connection.IsSupportRRS; }
			set { chkUseRRS.Checked = value; }
		}

		public bool UseSSE
		{
			get { return checkUseSSE.Checked && m_connection.IsSupportSSE; }
			set { checkUseSSE.Checked = value; }
		}

		private bool m_filenameEncryptionShown = false;
		public bool UseFileNameEncryption
		{
			// This is true only if ApplyConnectionSettings actually showed the checkbox.
			get { return m_filenameEncryptionShown && checkEncryptFileNames.Checked; }
			set { checkEncryptFileNames.Checked = value; }
		}

		public FilesForCompress()
		{
			InitializeComponent();

			Title = Resources.strFilesForCompressTitle;
			Description = Resources.strFilesForCompressDescription;

			// The page starts with no filter, which means compression is off.
			specifyFileTypes.Filter = null;

			m_levels = new List<EncryptionLevel>();

			m_levels.Add(new EncryptionLevel(EncryptionAlgorithm.Rijndael, 128));
			m_levels.Add(new EncryptionLevel(EncryptionAlgorithm.Rijndael, 192));
			m_levels.Add(new EncryptionLevel(EncryptionAlgorithm.Rijndael, 256));
			m_levels.Add(new EncryptionLevel(EncryptionAlgorithm.Rc2, 64));
			
			// This adds Blowfish 40, 48 and so on up to 128, which is 12 entries, making 18
			// entries in all.
			for(int i=40; i <= 128; i += 8)
			{
			  m_levels.Add(new EncryptionLevel(EncryptionAlgorithm.Blowfish, i));
			}
			
			m_levels.Add(new EncryptionLevel(EncryptionAlgorithm.TripleDES, 128));
			m_levels.Add(new EncryptionLevel(EncryptionAlgorithm.TripleDES, 192));

			cmbAlgorithm.DataSource = m_levels;
			cmbAlgorithm.DisplayMember = "Name";

			// Binding happens before selection so that index 0 refers to Rijndael 128.
			cmbAlgorithm.SelectedIndex = 0;
		}

		public void ApplyConnectionSettings(BaseConnection connection, bool enableEncryptionCheckBox, bool enableFileEncryption, bool enableCompression, bool visibleUseRRS = true, bool visibleSSE = true)
		{
			m_connection = connection;

			// The RRS checkbox and its two labels are shown only when the connection supports RRS
			// and the caller allows it.
			chkUseRRS.Visible = m_connection.IsSupportRRS && visibleUseRRS;
			lblRRSDescription.Visible = m_connection.IsSupportRRS && visibleUseRRS;
			lblRRSNote.Visible = m_connection.IsSupportRRS && visibleUseRRS;

			checkUseSSE.Visible = m_connection.IsSupportSSE && visibleSSE;

			// File-name encryption needs the caller's flag, the signature feature flag and
			// connection support together.
			m_filenameEncryptionShown = enableFileEncryption && FeatureFlags.IsAwsSignature4() && connection.IsSupportFilenameEncyption;
			checkEncryptFileNames.Visible = m_filenameEncryptionShown;

			// The caller's request is narrowed to what the connection supports.
			enableCompression = enableCompression && connection.IsSupportCompression;
			lblCompression.Enabled = enableCompression;
			specifyFileTypes.Enabled = enableCompression;

			if (!enableCompression)
			{
				specifyFileTypes.Filter = null;
			}

			lblCompression.Enabled = enableCompression;
            specifyFileTypes.Enabled = enableCompression;

            chkEnableEncryption.Enabled = enableEncryptionCheckBox && connection.IsSupportEncryption;

			// This refreshes the dependent controls now that the Enabled state of the encryption
			// checkbox has changed.
			UpdateEncryptionControls(null, EventArgs.Empty);
		}

		private void SelectAlgorithm()
		{
			// A probe level is built from the stored values and matched against the list. Find
			// returns null for a pair not in the list, such as Rc2 128.
			cmbAlgorithm.SelectedItem = m_levels.Find((new EncryptionLevel(m_algorithm, m_keySize).Matches));
		}

		protected override void UpdateEncryptionControls(object sender, EventArgs e)
		{
			lblAlgorithm.Enabled = chkEnableEncryption.Enabled;
			// The algorithm combo and the file-name checkbox work only when encryption is both
			// checked and enabled; the label follows Enabled alone.
			cmbAlgorithm.Enabled = chkEnableEncryption.Checked && chkEnableEncryption.Enabled;
			checkEncryptFileNames.Enabled = chkEnableEncryption.Checked && chkEnableEncryption.Enabled;

            base.UpdateEncryptionControls(sender, e);
		}

		private void SpecifyFileTypes_Changed(object sender, EventArgs e)
		{
			// Filter edits are reported as a change to the page.
			OnChanged();
		}

		#region Designer Support Code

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

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			var resources = new System.ComponentModel.ComponentResourceManager(typeof (FilesForCompress));
			this.specifyFileTypes = new TorbeRo.Backup.Console.Controls.SpecifyFileTypes();
			this.lblCompression = new System.Windows.Forms.Label();
			this.cmbAlgorithm = new System.Windows.Forms.ComboBox();
			this.lblAlgorithm = new System.Windows.Forms.Label();
			this.lblRRSNote = new System.Windows.Forms.Label();
			this.lblRRSDescription = new System.Windows.Forms.Label();
			this.chkUseRRS = new System.Windows.Forms.CheckBox();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.checkUseSSE = new System.Windows.Forms.CheckBox();
			this.checkEncryptFileNames = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// chkEnableEncryption
			// 
			resources.ApplyResources(this.chkEnableEncryption, "chkEnableEncryption");
			// 
			// txtPassword
			// 
			resources.ApplyResources(this.txtPassword, "txtPassword");
			// 
			// lblPassword
			// 
			resources.ApplyResources(this.lblPassword, "lblPassword");
			// 
			// txtConfirmPassword
			// 
			resources.ApplyResources(this.txtConfirmPassword, "txtConfirmPassword");
			// 
			// lblConfirmPassword
			// 
			resources.ApplyResources(this.lblConfirmPassword, "lblConfirmPassword");
			// 
			// specifyFileTypes
			// 
			resources.ApplyResources(this.specifyFileTypes, "specifyFileTypes");
			this.specifyFileTypes.IncludeExcludeVisible = false;
			this.specifyFileTypes.Name = "specifyFileTypes";
			this.specifyFileTypes.ShowDontSpecifyRadioButton = true;
			this.specifyFileTypes.AddChanged(new System.EventHandler(this.SpecifyFileTypes_Changed));
			// 
			// lblCompression
			// 
			resources.ApplyResources(this.lblCompression, "lblCompression");
			this.lblCompression.Name = "lblCompression";
			// 
			// cmbAlgorithm
			// 
			resources.ApplyResources(this.cmbAlgorithm, "cmbAlgorithm");
			this.cmbAlgorithm.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbAlgorithm.FormattingEnabled = true;
			this.cmbAlgorithm.Name = "cmbAlgorithm";
			// 
			// lblAlgorithm
			// 
			resources.ApplyResources(this.lblAlgorithm, "lblAlgorithm");
			this.lblAlgorithm.Name = "lblAlgorithm";
			// 
			// lblRRSNote
			// 
			resources.ApplyResources(this.lblRRSNote, "lblRRSNote");
			this.lblRRSNote.Name = "lblRRSNote";
			// 
			// lblRRSDescription
			// 
			resources.ApplyResources(this.lblRRSDescription, "lblRRSDescription");
			this.lblRRSDescription.Name = "lblRRSDescription";
			// 
			// chkUseRRS
			// 
			resources.ApplyResources(this.chkUseRRS, "chkUseRRS");
			this.chkUseRRS.Name = "chkUseRRS";
			this.chkUseRRS.UseVisualStyleBackColor = true;
			// 
			// toolTip
			// 
			this.toolTip.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
			this.toolTip.ToolTipTitle = "TordaFen Backup";
			this.toolTip.UseAnimation = false;
			// 
			// checkUseSSE
			// 
			resources.ApplyResources(this.checkUseSSE, "checkUseSSE");
			this.checkUseSSE.Name = "checkUseSSE";
			this.checkUseSSE.UseVisualStyleBackColor = true;
			// 
			// checkEncryptFileNames
			// 
			resources.ApplyResources(this.checkEncryptFileNames, "checkEncryptFileNames");
			this.checkEncryptFileNames.Name = "checkEncryptFileNames";
			this.checkEncryptFileNames.UseVisualStyleBackColor = true;
			// 
			// FilesForCompress
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.checkEncryptFileNames);
			this.Controls.Add(this.checkUseSSE);
			this.Controls.Add(this.lblRRSNote);
			this.Controls.Add(this.lblRRSDescription);
			this.Controls.Add(this.chkUseRRS);
			this.Controls.Add(this.lblCompression);
			this.Controls.Add(this.lblAlgorithm);
			this.Controls.Add(this.cmbAlgorithm);
			this.Controls.Add(this.specifyFileTypes);
			this.Name = "FilesForCompress";
			this.Controls.SetChildIndex(this.specifyFileTypes, 0);
			this.Controls.SetChildIndex(this.cmbAlgorithm, 0);
			this.Controls.SetChildIndex(this.lblAlgorithm, 0);
			this.Controls.SetChildIndex(this.chkEnableEncryption, 0);
			this.Controls.SetChildIndex(this.lblPassword, 0);
			this.Controls.SetChildIndex(this.txtPassword, 0);
			this.Controls.SetChildIndex(this.lblConfirmPassword, 0);
			this.Controls.SetChildIndex(this.txtConfirmPassword, 0);
			this.Controls.SetChildIndex(this.lblCompression, 0);
			this.Controls.SetChildIndex(this.chkUseRRS, 0);
			this.Controls.SetChildIndex(this.lblRRSDescription, 0);
			this.Controls.SetChildIndex(this.lblRRSNote, 0);
			this.Controls.SetChildIndex(this.checkUseSSE, 0);
			this.Controls.SetChildIndex(this.checkEncryptFileNames, 0);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		protected internal Label lblRRSNote;
		protected internal Label lblRRSDescription;
		private IContainer components;
		private ToolTip toolTip;

		#endregion

		/// <summary>
		/// These controls are protected so that a derived page, such as the single-checkbox
		/// compression page, can reposition them in its own InitializeComponent.
		/// </summary>
		protected Controls.SpecifyFileTypes specifyFileTypes;
		protected Label lblCompression;
		protected ComboBox cmbAlgorithm;
		protected Label lblAlgorithm;
		protected CheckBox chkUseRRS;
		protected CheckBox checkUseSSE;
		protected CheckBox checkEncryptFileNames;
	}
}
