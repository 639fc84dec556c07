/*
 * Lets the user pick one of four file-selection modes with radio buttons (no filter, all files,
 * include masks, exclude masks) and converts between that choice and a FilesFilter through the
 * Filter property. Checking include or exclude enables the matching FilterTextBox. Edits in either
 * box, and check changes on those two radio buttons, raise the private Changed delegate, which
 * callers reach through AddChanged, AddValueChanged and RemoveChanged. Setting IncludeText or
 * ExcludeText, or resizing the control, moves each text box to start 6 pixels right of its radio
 * button and stretch to the right edge. Filter itself accepts empty mask lists; IsValid is what
 * reports that case.
 */
namespace TorbeRo.Backup.Console.Controls
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using TorbeRo.Backup.Engine.Utils;

	public class SpecifyFileTypes : UserControl
	{
		/// <summary>
		/// A plain delegate field, not a public event, so subscribers can attach only through
		/// AddChanged, AddValueChanged and RemoveChanged.
		/// </summary>
		private EventHandler Changed;
		#region " SYSTEM "
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		#endregion //" SYSTEM "

		#region " GUI "
		private System.Windows.Forms.RadioButton rdbInclude;
		private System.Windows.Forms.RadioButton rdbExclude;
		private System.Windows.Forms.RadioButton rdbAll;
		private System.Windows.Forms.RadioButton rdbDontSpecify;
		private FilterTextBox filterTextBoxIncludeFiles;
		private FilterTextBox filterTextBoxExcludeFiles;
		#endregion // " GUI "

		public void AddChanged(EventHandler handler)
		{
			Changed += handler;
		}

		public void RemoveChanged(EventHandler handler)
		{
			Changed -= handler;
		}

		#region " PROPERTIES "
		[Localizable(true)]
		public string DontSpecifyText
		{
			get { return rdbDontSpecify.Text; }
			// Null or empty values are ignored, keeping the text applied from resources; the other
			// three text properties follow the same rule.
			set
			{
				if(!string.IsNullOrEmpty(value))
				{
					rdbDontSpecify.Text = value;
				}
			}
		}
		
		[Localizable(true)]
		public string AllText
		{
			get { return rdbAll.Text; }
			set
			{
				if(!string.IsNullOrEmpty(value))
				{
					rdbAll.Text = value;
				}
			}
		}

		[Localizable(true)]
		public string IncludeText
		{
			get { return rdbInclude.Text; }
			set
			{
				if(string.IsNullOrEmpty(value))
				{
					return;
				}

				rdbInclude.Text = value;
				// The text box is laid out again so that it starts after the radio button's
				// current right edge.
				SetFilterTextBoxIncludeFilesPosition();
			}
		}

		[Localizable(true)]
		public string ExcludeText
		{
			get { return rdbExclude.Text; }
			set
			{
				if(string.IsNullOrEmpty(value))
				{
					return;
				}

				rdbExclude.Text = value;
				SetFilterTextBoxExcludeFilesPosition();
			}
		}

		/// <summary>
		/// Kept apart from rdbDontSpecify.Visible because the Filter setter reads it to decide what
		/// a null filter selects.
		/// </summary>
		private bool m_showDontSpecifyRadioButton;
		public bool ShowDontSpecifyRadioButton
		{
			get{ return m_showDontSpecifyRadioButton;}

			set
			{
				m_showDontSpecifyRadioButton = value;
				rdbDontSpecify.Visible = value;
			}
		}

		public bool IncludeExcludeVisible
		{
			// Reports only the include button's visibility; the setter changes all four controls
			// together.
			get{ return rdbInclude.Visible;}

			set
			{
				rdbInclude.Visible = value;
				filterTextBoxIncludeFiles.Visible = value;

				rdbExclude.Visible = value;
				filterTextBoxExcludeFiles.Visible = value;
			}
		}

		/// <summary>
		/// IsValid returns false if include or exclude is chosen without any mask
		/// </summary>
		public bool IsValid
		{
			get
			{
				if(rdbDontSpecify.Checked)
				{
					return true;
				}

				if(rdbAll.Checked)
				{
					return true;
				}

				// Trim makes a box holding only whitespace count as empty, e.g. include checked
				// with text "   " gives false.
				if(rdbInclude.Checked && string.IsNullOrEmpty(filterTextBoxIncludeFiles.Text.Trim()))
				{
					return false;
				}

				if(rdbExclude.Checked && string.IsNullOrEmpty(filterTextBoxExcludeFiles.Text.Trim()))
				{
					return false;
				}

				return true;
			}
		}

		/// <summary>
		/// Gets/Sets the filter for this control
		/// </summary>
		[Browsable(false)]
		[Localizable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public FilesFilter Filter
		{
			get
			{
				// Each read builds a new FilesFilter. If no radio button is checked, that fresh
				// instance is returned with its default FilterType.
				FilesFilter filter = new FilesFilter();

				if(rdbDontSpecify.Checked)
				{
					filter = null;
				}
				else if(rdbAll.Checked)
				{
					filter.FilterType = FilterTypes.All;
				}
				else if(rdbExclude.Checked)
				{
					filter.FilterType = FilterTypes.Exclude;
					filter.Filters.Clear();
					// The list is then replaced by the text box's Items, so the Clear only touches
					// the fresh instance's own list.
					filter.Filters = filterTextBoxExcludeFiles.Items;
				}
				else if(rdbInclude.Checked)
				{
					filter.FilterType = FilterTypes.Include;
					filter.Filters.Clear();
					filter.Filters = filterTextBoxIncludeFiles.Items;
				}

				return filter;
			}

			set
			{
				if(value == null)
				{
					// A null filter checks the "don't specify" button only when it is shown,
					// otherwise "all", so a hidden button is never left checked.
					if(m_showDontSpecifyRadioButton)
					{
						rdbDontSpecify.Checked = true;
					}
					else
					{
						rdbAll.Checked = true;
					}
				}
				else
				{
					switch(value.FilterType)
					{
						case FilterTypes.All:
							rdbAll.Checked = true;
							break;

						case FilterTypes.Exclude:
							rdbExclude.Checked = true;
							// Only the matching box receives the masks; the other box keeps
							// whatever it held before.
							filterTextBoxExcludeFiles.Items = value.Filters;
							break;

						case FilterTypes.Include:
							rdbInclude.Checked = true;
							filterTextBoxIncludeFiles.Items = value.Filters;
							break;

						default:
							// An unrecognised FilterType leaves the current selection untouched.
							return;
					}
				}
			}
		}

		[Localizable(true)]
		public bool IncludeMaskEnabled
		{
			get
			{
				return rdbInclude.Enabled;
			}
			set
			{
				rdbInclude.Enabled = value;
				// Re-running the handler raises Changed and refreshes the text box's Enabled,
				// which follows the button's Checked state rather than its Enabled state.
				OnIncludeCheckedChanged (this, EventArgs.Empty);
			}
		}

		[Localizable(true)]
		public bool ExcludeMaskEnabled
		{
			get
			{
				return rdbExclude.Enabled;
			}
			set
			{
				rdbExclude.Enabled = value;
				OnExcludeCheckedChanged (this, EventArgs.Empty);
			}
		}
		#endregion // " PROPERTIES "

		public SpecifyFileTypes()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// The designer checks rdbAll, so these calls start both text boxes disabled; nothing
			// is subscribed yet, so no Changed is delivered.
			OnIncludeCheckedChanged(this, EventArgs.Empty);
			OnExcludeCheckedChanged(this, EventArgs.Empty);
		}

		private void SetFilterTextBoxIncludeFilesPosition()
		{
			// Example: rdbInclude.Right 90 and control width 400 give Left 96 and Width 304.
			filterTextBoxIncludeFiles.Left  = rdbInclude.Right + 6;
			filterTextBoxIncludeFiles.Width = this.Width - filterTextBoxIncludeFiles.Left;
		}

		private void SetFilterTextBoxExcludeFilesPosition()
		{
			filterTextBoxExcludeFiles.Left = rdbExclude.Right + 6;
			filterTextBoxExcludeFiles.Width = this.Width - filterTextBoxExcludeFiles.Left;
		}

		///<summary>
		///Calls the subscribed objects of the Changed event.
		///</summary>
		private void OnChanged()
		{
			// The delegate is null until a handler is added, and invoking it then would throw.
			if(Changed != null)
			{
				Changed(this, new EventArgs());
			}
		}

		/// <summary>
		/// CheckedChanged fires on both check and uncheck, so switching from exclude to include
		/// raises Changed twice. Switching between "all" and "don't specify" raises none, because
		/// neither of those buttons is wired.
		/// </summary>
		private void OnIncludeCheckedChanged(object sender, EventArgs e)
		{
			filterTextBoxIncludeFiles.Enabled = rdbInclude.Checked;
			OnChanged();
		}

		private void OnExcludeCheckedChanged(object sender, EventArgs e)
		{
			filterTextBoxExcludeFiles.Enabled = rdbExclude.Checked;
			OnChanged();
		}

		/// <summary>
		/// Wired to both FilterTextBox.Changed events so that mask edits reach subscribers.
		/// </summary>
		private void OnChanged(object sender, EventArgs e)
		{
			OnChanged();
		}

		/// <summary>
		/// Keeps both text boxes spanning to the right edge after any resize.
		/// </summary>
		private void OnSizeChanged(object sender, EventArgs e)
		{
			SetFilterTextBoxIncludeFilesPosition();
			SetFilterTextBoxExcludeFilesPosition();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region " Windows Form Designer generated code "
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SpecifyFileTypes));
			this.rdbInclude = new System.Windows.Forms.RadioButton();
			this.rdbExclude = new System.Windows.Forms.RadioButton();
			this.rdbAll = new System.Windows.Forms.RadioButton();
			this.rdbDontSpecify = new System.Windows.Forms.RadioButton();
			this.filterTextBoxExcludeFiles = new TorbeRo.Backup.Console.Controls.FilterTextBox();
			this.filterTextBoxIncludeFiles = new TorbeRo.Backup.Console.Controls.FilterTextBox();
			this.SuspendLayout();
			// 
			// rdbInclude
			// 
			resources.ApplyResources(this.rdbInclude, "rdbInclude");
			this.rdbInclude.Name = "rdbInclude";
			this.rdbInclude.TabStop = true;
			this.rdbInclude.UseVisualStyleBackColor = true;
			this.rdbInclude.CheckedChanged += new System.EventHandler(this.OnIncludeCheckedChanged);
			// 
			// rdbExclude
			// 
			resources.ApplyResources(this.rdbExclude, "rdbExclude");
			this.rdbExclude.Name = "rdbExclude";
			this.rdbExclude.TabStop = true;
			this.rdbExclude.UseVisualStyleBackColor = true;
			this.rdbExclude.CheckedChanged += new System.EventHandler(this.OnExcludeCheckedChanged);
			// 
			// rdbAll
			// 
			resources.ApplyResources(this.rdbAll, "rdbAll");
			this.rdbAll.Checked = true;
			this.rdbAll.Name = "rdbAll";
			this.rdbAll.TabStop = true;
			this.rdbAll.UseVisualStyleBackColor = true;
			// 
			// rdbDontSpecify
			// 
			resources.ApplyResources(this.rdbDontSpecify, "rdbDontSpecify");
			this.rdbDontSpecify.Name = "rdbDontSpecify";
			this.rdbDontSpecify.TabStop = true;
			this.rdbDontSpecify.UseVisualStyleBackColor = true;
			// 
			// filterTextBoxExcludeFiles
			// 
			resources.ApplyResources(this.filterTextBoxExcludeFiles, "filterTextBoxExcludeFiles");
			this.filterTextBoxExcludeFiles.Name = "filterTextBoxExcludeFiles";
			this.filterTextBoxExcludeFiles.Changed += new System.EventHandler(this.OnChanged);
			// 
			// filterTextBoxIncludeFiles
			// 
			resources.ApplyResources(this.filterTextBoxIncludeFiles, "filterTextBoxIncludeFiles");
			this.filterTextBoxIncludeFiles.Name = "filterTextBoxIncludeFiles";
			this.filterTextBoxIncludeFiles.Changed += new System.EventHandler(this.OnChanged);
			// 
			// SpecifyFileTypes
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.rdbDontSpecify);
			this.Controls.Add(this.rdbInclude);
			this.Controls.Add(this.rdbExclude);
			this.Controls.Add(this.filterTextBoxExcludeFiles);
			this.Controls.Add(this.filterTextBoxIncludeFiles);
			this.Controls.Add(this.rdbAll);
			this.Name = "SpecifyFileTypes";
			this.SizeChanged += new System.EventHandler(this.OnSizeChanged);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion " Windows Designer Generated Code "

		/// <summary>
		/// An alias of AddChanged; handlers added this way are removed with RemoveChanged.
		/// </summary>
		public void AddValueChanged(EventHandler handler) => AddChanged(handler);
	}
}
