/*
 * Builds a settings page of link rows that each open a dialog or account screen, and shows the
 * license state on the activation row. The constructor lays out the controls InitializeComponent
 * creates, then calls updateLicenses, which runs the license check and relabels lnkActivation. The
 * same refresh runs on every visibility change and around activation. Clicking activation
 * refreshes first, stops if that check threw or activation is gated off, then runs either the
 * account activation check or the Activation dialog. On success it refreshes again and tells the
 * wizard form, if one exists, to recheck its state. Control names and log keys come from Strings,
 * which transforms one byte table once and caches each slice on first use.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using CalneLix.Properties;
using TorbeRo.Backup.Console;
using TorbeRo.Backup.Console.Controls;
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Base;
using LocalStrings;
using FeatureGate = ProductFeatures;
using LicenseChecker = EditionInfo;
using NewVersion = TorbeRo.Backup.Console.NewVersion;

namespace CalneLix
{
	public class SettingsControl : UserControl
	{
		/// <summary>
		/// Set by lnkOptions_Click to whether the Options dialog closed with OK; each Options click
		/// overwrites it, so a later Cancel clears an earlier OK.
		/// </summary>
		public bool Commit;

		private IContainer components;

		private WHSSettingsLinkControl lnkSetAmazonAccount;
		private WHSSettingsLinkControl lnkOptions;
		private WHSSettingsLinkControl lnkDiagnostic;
		private WHSSettingsLinkControl lnkSendFeedback;
		private WHSSettingsLinkControl lnkCheckForUpdates;
		private WHSSettingsLinkControl lnkActivation;
		private Panel topPanel;
		private WHSSettingsLinkControl lnkNetworkCredentials;
		private LinkLabel linkHelp;
		private PictureBox pctHelp;
		private WHSSettingsLinkControl lblFileSystem;
		private Panel panel1;
		/// <summary>
		/// Null while no handler is registered, which linkHelp_LinkClicked checks before raising
		/// it.
		/// </summary>
		private EventHandler HelpLinkClicked;

		/// <summary>
		/// Synchronized locks on this instance, so concurrent add and remove calls cannot lose a
		/// handler between reading and writing the combined delegate.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void AddHelpLinkClicked(EventHandler handler)
		{
			HelpLinkClicked = (EventHandler)Delegate.Combine(HelpLinkClicked, handler);
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void RemoveHelpLinkClicked(EventHandler handler)
		{
			HelpLinkClicked = (EventHandler)Delegate.Remove(HelpLinkClicked, handler);
		}

		public SettingsControl()
		{
			InitializeComponent();
			// Relies on panel1 already holding the eight link rows that InitializeComponent adds.
			ApplyPlainLayout();
			topPanel.BackgroundImage = TorbeRo.Backup.Product.Resources.WhsBanner;
			// updateLicenses on the next line sets this text again, choosing the activation or the
			// release text.
			lnkActivation.Text = Resources.menuActivationText;
			updateLicenses();
			lnkSendFeedback.Visible = FeatureGate.IsFeedbackEnabled();
			// The file system row stays hidden, though its click handler is still wired.
			lblFileSystem.Visible = false;
		}

		/// <summary>
		/// The layout of the missing SettingsControl.resx: every name ApplyResources is called with
		/// is a hidden string, so no resource entry can name a control, and the plainest layout is set
		/// here: the banner on top, the links one under another, the help link at the bottom, each
		/// text its own name.
		/// </summary>
		private void ApplyPlainLayout()
		{
			topPanel.Dock = DockStyle.Top;
			topPanel.Height = 60;
			linkHelp.Dock = DockStyle.Bottom;
			linkHelp.Height = 20;
			linkHelp.Text = linkHelp.Name;
			pctHelp.Dock = DockStyle.Bottom;
			pctHelp.Height = 20;
			pctHelp.SizeMode = PictureBoxSizeMode.Zoom;
			// BringToFront puts panel1 first in the collection, so it is docked last and its Fill
			// takes only the space left by the top banner and the two bottom items.
			panel1.Dock = DockStyle.Fill;
			panel1.AutoScroll = true;
			panel1.BringToFront();
			// Top-docked rows stack in reverse collection order, so lnkSetAmazonAccount, added
			// last, sits at the top and lnkActivation at the bottom. Each row must contain a child
			// named lkName, or setting AutoSize throws.
			foreach (WHSSettingsLinkControl link in panel1.Controls)
			{
				link.Dock = DockStyle.Top;
				link.LinkText = link.Name;
				// Mono draws link text only where a whole line fits; its font for Segoe UI is taller than the 16 px label.
				((Label)link.Controls["lkName"]).AutoSize = true;
			}
		}

		/// <summary>
		/// Returns whether the license check ran without throwing, not whether a license exists;
		/// the license result only picks the link text. For example, a WebException is logged, its
		/// message goes through MessageBoxWithProxy, the link shows the activation text and false
		/// is returned.
		/// </summary>
		private bool updateLicenses()
		{
			bool result;
			bool success;
			try
			{
				result = LicenseChecker.IsLicensed();
				success = true;
			}
			catch (WebException ex)
			{
				result = false;
				Logger.Fatal2(Strings.LicenseErrorLogKey(), ex);
				MessageBoxWithProxy.Show(ex.Message);
				success = false;
			}
			catch (Exception ex2)
			{
				result = false;
				Logger.Fatal2(Strings.LicenseErrorLogKey(), ex2);
				MessageBox.Show(ex2.Message, AppInfo.ProductTitle(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				success = false;
			}
			// Both branches make the link visible; only the text differs.
			if (!result)
			{
				lnkActivation.Text = Resources.menuActivationText;
				lnkActivation.Visible = true;
			}
			else
			{
				lnkActivation.Text = Resources.menuReleaseLicenseText;
				lnkActivation.Visible = true;
			}
			return success;
		}

		/// <summary>
		/// Darkens the help link on hover. MouseLeave restores the same color InitializeComponent
		/// sets, so those two values must stay in step.
		/// </summary>
		private void lblWhyTordaFen_MouseEnter(object sender, EventArgs e)
		{
			((LinkLabel)sender).LinkColor = Color.FromArgb(0, 27, 60);
		}

		private void lblWhyTordaFen_MouseLeave(object sender, EventArgs e)
		{
			((LinkLabel)sender).LinkColor = Color.FromArgb(0, 88, 194);
		}

		private void lnkSetAmazonAccount_Click(object sender, EventArgs e)
		{
			AccountManager.ShowAccountSettings(CloudType.AmazonS3);
		}

		private void lnkOptions_Click(object sender, EventArgs e)
		{
			Options options = new Options();
			options.OpenOnDiskCache();
			Commit = options.ShowDialog(this) == DialogResult.OK;
		}

		/// <summary>
		/// Wired to Load but does nothing.
		/// </summary>
		private void SettingsControl_Load(object sender, EventArgs e)
		{
		}

		private void lnkDiagnostic_Click(object sender, EventArgs e)
		{
			Diagnostic diagnostic = new Diagnostic();
			diagnostic.ShowDialog(this);
		}

		private void lnkSendFeedback_Click(object sender, EventArgs e)
		{
			FeedbackForm feedbackForm = new FeedbackForm();
			feedbackForm.ShowDialog(this);
		}

		private void lnkCheckForUpdates_Click(object sender, EventArgs e)
		{
			NewVersion newVersion = new NewVersion(this);
			newVersion.CheckForNewVersion(captionState: false);
		}

		/// <summary>
		/// IsLicensed is asked again after the refresh rather than reusing its result. A licensed
		/// install runs the account activation check, and the wizard then rechecks without an
		/// update request. An unlicensed one shows Activation, and on OK the wizard rechecks with
		/// an update request.
		/// </summary>
		private void lnkActivation_Click(object sender, EventArgs e)
		{
			if (!updateLicenses())
			{
				return;
			}
			if (!FeatureGate.CanActivate())
			{
				return;
			}
			if (LicenseChecker.IsLicensed())
			{
				if (AccountManager.CheckForActivation(this, null))
				{
					updateLicenses();
					// A null wizard form skips the recheck.
					if (AccountManager.GetWizardForm() != null)
					{
						AccountManager.GetWizardForm().CheckState(requestUpdate: false);
					}
				}
			}
			else
			{
				Activation activation = new Activation();
				if (activation.ShowDialog(this) == DialogResult.OK)
				{
					updateLicenses();
					if (AccountManager.GetWizardForm() != null)
					{
						AccountManager.GetWizardForm().CheckState(requestUpdate: true);
					}
				}
			}
		}

		/// <summary>
		/// Wired to VisibleChanged, so the license is rechecked, with any error box, each time the
		/// control is shown or hidden.
		/// </summary>
		private void lblCheckLicense_Click(object sender, EventArgs e)
		{
			updateLicenses();
		}

		/// <summary>
		/// Errors from creating or showing the credentials dialog are logged and swallowed, with no
		/// message to the user.
		/// </summary>
		private void lnkNetworkCredentials_Click(object sender, EventArgs e)
		{
			try
			{
				NetworkCredsDialog networkCredsDialog = new NetworkCredsDialog();
				networkCredsDialog.ShowDialog(this);
			}
			catch (Exception ex)
			{
				Logger.Error2(Strings.CredentialsErrorLogKey(), ex);
			}
		}

		/// <summary>
		/// Raises HelpLinkClicked with this control as sender; with no handler registered nothing
		/// happens.
		/// </summary>
		private void linkHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (HelpLinkClicked != null)
			{
				HelpLinkClicked(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Reachable only if the row is made visible again, since the constructor hides it.
		/// </summary>
		private void lblFileSystem_Click(object sender, EventArgs e)
		{
			AccountManager.ShowAccountSettings(CloudType.FS);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates the controls, adds the eight rows to panel1, applies resources keyed by Strings
		/// names and wires every handler. ApplyPlainLayout later overrides positions and texts. The
		/// order of the Controls.Add calls sets the docking order.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(SettingsControl));
			topPanel = new Panel();
			pctHelp = new PictureBox();
			panel1 = new Panel();
			lnkActivation = new WHSSettingsLinkControl();
			lnkCheckForUpdates = new WHSSettingsLinkControl();
			lnkSendFeedback = new WHSSettingsLinkControl();
			lnkDiagnostic = new WHSSettingsLinkControl();
			lnkNetworkCredentials = new WHSSettingsLinkControl();
			lnkOptions = new WHSSettingsLinkControl();
			lblFileSystem = new WHSSettingsLinkControl();
			lnkSetAmazonAccount = new WHSSettingsLinkControl();
			linkHelp = new LinkLabel();
			((ISupportInitialize)pctHelp).BeginInit();
			panel1.SuspendLayout();
			SuspendLayout();
			topPanel.BackgroundImage = Resources.banner;
			componentResourceManager.ApplyResources(topPanel, Strings.TopPanelName());
			topPanel.Name = Strings.TopPanelName();
			componentResourceManager.ApplyResources(pctHelp, Strings.HelpImageName());
			pctHelp.Image = Resources.help;
			pctHelp.Name = Strings.HelpImageName();
			pctHelp.TabStop = false;
			panel1.Controls.Add(lnkActivation);
			panel1.Controls.Add(lnkCheckForUpdates);
			panel1.Controls.Add(lnkSendFeedback);
			panel1.Controls.Add(lnkDiagnostic);
			panel1.Controls.Add(lnkNetworkCredentials);
			panel1.Controls.Add(lnkOptions);
			panel1.Controls.Add(lblFileSystem);
			panel1.Controls.Add(lnkSetAmazonAccount);
			componentResourceManager.ApplyResources(panel1, Strings.MainPanelName());
			panel1.Name = Strings.MainPanelName();
			componentResourceManager.ApplyResources(lnkActivation, Strings.ActivationLinkName());
			lnkActivation.BackColor = Color.White;
			lnkActivation.Image = Resources.activation;
			lnkActivation.Name = Strings.ActivationLinkName();
			lnkActivation.LinkClicked += lnkActivation_Click;
			componentResourceManager.ApplyResources(lnkCheckForUpdates, Strings.UpdateLinkName());
			lnkCheckForUpdates.BackColor = Color.White;
			lnkCheckForUpdates.Image = Resources.check_for_update;
			lnkCheckForUpdates.Name = Strings.UpdateLinkName();
			lnkCheckForUpdates.LinkClicked += lnkCheckForUpdates_Click;
			componentResourceManager.ApplyResources(lnkSendFeedback, Strings.FeedbackLinkName());
			lnkSendFeedback.BackColor = Color.White;
			lnkSendFeedback.Image = Resources.send_feedback;
			lnkSendFeedback.Name = Strings.FeedbackLinkName();
			lnkSendFeedback.LinkClicked += lnkSendFeedback_Click;
			componentResourceManager.ApplyResources(lnkDiagnostic, Strings.DiagnosticLinkName());
			lnkDiagnostic.BackColor = Color.White;
			lnkDiagnostic.Image = Resources.config;
			lnkDiagnostic.Name = Strings.DiagnosticLinkName();
			lnkDiagnostic.LinkClicked += lnkDiagnostic_Click;
			componentResourceManager.ApplyResources(lnkNetworkCredentials, Strings.CredentialsLinkName());
			lnkNetworkCredentials.BackColor = Color.White;
			lnkNetworkCredentials.Image = Resources.user_32;
			lnkNetworkCredentials.Name = Strings.CredentialsLinkName();
			lnkNetworkCredentials.LinkClicked += lnkNetworkCredentials_Click;
			componentResourceManager.ApplyResources(lnkOptions, Strings.OptionsLinkName());
			lnkOptions.BackColor = Color.White;
			lnkOptions.Image = Resources.options;
			lnkOptions.Name = Strings.OptionsLinkName();
			lnkOptions.LinkClicked += lnkOptions_Click;
			componentResourceManager.ApplyResources(lblFileSystem, Strings.FileSystemLinkName());
			lblFileSystem.BackColor = Color.White;
			lblFileSystem.Image = Resources.disk_net32;
			lblFileSystem.Name = Strings.FileSystemLinkName();
			lblFileSystem.LinkClicked += lblFileSystem_Click;
			lnkSetAmazonAccount.BackColor = Color.White;
			componentResourceManager.ApplyResources(lnkSetAmazonAccount, Strings.AmazonLinkName());
			lnkSetAmazonAccount.Image = Resources.amazon;
			lnkSetAmazonAccount.Name = Strings.AmazonLinkName();
			lnkSetAmazonAccount.LinkClicked += lnkSetAmazonAccount_Click;
			componentResourceManager.ApplyResources(linkHelp, Strings.HelpLinkName());
			linkHelp.LinkBehavior = LinkBehavior.NeverUnderline;
			linkHelp.LinkColor = Color.FromArgb(0, 88, 194);
			linkHelp.Name = Strings.HelpLinkName();
			linkHelp.TabStop = true;
			linkHelp.LinkClicked += linkHelp_LinkClicked;
			linkHelp.MouseEnter += lblWhyTordaFen_MouseEnter;
			linkHelp.MouseLeave += lblWhyTordaFen_MouseLeave;
			componentResourceManager.ApplyResources(this, Strings.FormResourceName());
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = Color.White;
			Controls.Add(pctHelp);
			Controls.Add(topPanel);
			Controls.Add(linkHelp);
			Controls.Add(panel1);
			Name = Strings.FormName();
			Load += SettingsControl_Load;
			base.VisibleChanged += lblCheckLicense_Click;
			((ISupportInitialize)pctHelp).EndInit();
			panel1.ResumeLayout(performLayout: false);
			panel1.PerformLayout();
			ResumeLayout(performLayout: false);
		}
	}
}

namespace LocalStrings
{
	/// <summary>
	/// Serves every name and log key above as a slice of one byte array. The static constructor
	/// transforms the array in place once. Each accessor returns its cached string, or on first
	/// call decodes its slice as UTF-8 and stores it.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	internal class Strings
	{
		/// <summary>
		/// Once the static constructor has run, this holds the transformed bytes, not the literal
		/// values.
		/// </summary>
		internal static byte[] EncodedBytes;

		/// <summary>
		/// One slot per accessor, indexes 0 to 22; a null slot means not yet decoded.
		/// </summary>
		internal static string[] CachedStrings;

		static Strings()
		{
			CachedStrings = new string[23];
			EncodedBytes = new byte[400]
			{
				233, 199, 199, 220, 202, 237, 201, 223, 208, 218,
				128, 238, 200, 203, 205, 203, 223, 155, 250, 216,
				221, 212, 201, 205, 146, 213, 223, 195, 150, 224,
				252, 230, 170, 248, 252, 232, 252, 251, 233, 233,
				172, 163, 214, 228, 244, 244, 237, 234, 244, 161,
				184, 226, 174, 226, 213, 243, 251, 231, 176, 248,
				229, 183, 247, 244, 134, 135, 141, 141, 206, 137,
				158, 130, 143, 195, 155, 209, 155, 147, 133, 135,
				137, 158, 140, 141, 151, 145, 155, 142, 165, 187,
				163, 156, 151, 158, 154, 182, 165, 165, 188, 187,
				161, 163, 143, 161, 173, 182, 164, 130, 169, 169,
				176, 183, 181, 183, 188, 232, 230, 236, 238, 234,
				180, 226, 253, 226, 231, 238, 225, 248, 30, 73,
				24, 30, 3, 78, 78, 72, 22, 14,
				24, 20, 67, 18, 17, 18, 10, 95,
				92, 13, 15, 8, 121, 79, 64, 92,
				66, 17, 89, 84, 87, 64, 120, 121,
				109, 109, 46, 96, 98, 45, 119, 115,
				100, 96, 114, 110, 106, 98, 58, 119,
				113, 119, 117, 63, 104, 120, 106, 103,
				85, 99, 100, 120, 102, 53, 5, 5,
				72, 26, 6, 0, 27, 4, 12, 4,
				64, 15, 3, 19, 19, 10, 8, 16,
				88, 26, 12, 26, 24, 24, 28, 7,
				25, 16, 26, 4, 84, 17, 35, 42,
				36, 38, 41, 59, 35, 61, 18, 34,
				46, 36, 42, 55, 39, 49, 18, 62,
				52, 41, 46, 62, 50, 56, 62, 98,
				60, 63, 61, 22, 55, 33, 195, 221,
				201, 221, 199, 192, 194, 193, 204, 200,
				227, 201, 195, 196, 207, 227, 213, 201,
				237, 201, 218, 222, 200, 216, 193, 223,
				222, 218, 229, 210, 218, 209, 204, 238,
				237, 237, 236, 238, 239, 230, 238, 237,
				235, 197, 239, 230, 227, 235, 245, 232,
				236, 240, 253, 243, 242, 246, 220, 246,
				228, 230, 249, 229, 255, 214, 152, 142,
				140, 140, 128, 155, 133, 140, 142, 144,
				140, 143, 141, 168, 148, 145, 147, 148,
				150, 138, 146, 157, 144, 187, 155, 159,
				149, 162, 143, 132, 128, 144, 167, 167,
				166, 162, 157, 170, 184, 140, 175, 162,
				186, 174, 168, 134, 167, 166, 181, 174,
				182, 173, 178, 182, 178, 182, 154, 182,
				188, 161, 242, 163, 188, 188, 89, 120,
				77, 93, 90, 70, 66, 74, 81, 96,
				79, 79, 82, 85, 75, 73
			};
			// Each byte is XORed with its own index and then with 0xAA, so the result depends on
			// position and a slice is only meaningful at its own offset.
			for (int i = 0; i < EncodedBytes.Length; i++)
			{
				EncodedBytes[i] = (byte)((uint)(EncodedBytes[i] ^ (uint)i) ^ 0xAAu);
			}
		}

		/// <summary>
		/// The index must match the accessor's cache slot, or a later call to another accessor
		/// would return this string.
		/// </summary>
		private static string Decode(int index, int offset, int length)
		{
			string text = Encoding.UTF8.GetString(EncodedBytes, offset, length);
			CachedStrings[index] = text;
			return text;
		}

		public static string Text0()
		{
			return CachedStrings[0] ?? Decode(0, 0, 54);
		}

		public static string Text1()
		{
			return CachedStrings[1] ?? Decode(1, 54, 23);
		}

		public static string Text2()
		{
			return CachedStrings[2] ?? Decode(2, 77, 11);
		}

		public static string Text3()
		{
			return CachedStrings[3] ?? Decode(3, 88, 3);
		}

		public static string Text4()
		{
			return CachedStrings[4] ?? Decode(4, 91, 11);
		}

		public static string Text5()
		{
			return CachedStrings[5] ?? Decode(5, 102, 12);
		}

		public static string Text6()
		{
			return CachedStrings[6] ?? Decode(6, 114, 36);
		}

		/// <summary>
		/// Used as the log key on both failure paths of updateLicenses.
		/// </summary>
		public static string LicenseErrorLogKey()
		{
			return CachedStrings[7] ?? Decode(7, 150, 36);
		}

		/// <summary>
		/// Used as the log key when the credentials dialog fails.
		/// </summary>
		public static string CredentialsErrorLogKey()
		{
			return CachedStrings[8] ?? Decode(8, 186, 43);
		}

		public static string TopPanelName()
		{
			return CachedStrings[9] ?? Decode(9, 229, 8);
		}

		public static string HelpImageName()
		{
			return CachedStrings[10] ?? Decode(10, 237, 7);
		}

		public static string MainPanelName()
		{
			return CachedStrings[11] ?? Decode(11, 244, 6);
		}

		public static string ActivationLinkName()
		{
			return CachedStrings[12] ?? Decode(12, 250, 13);
		}

		public static string UpdateLinkName()
		{
			return CachedStrings[13] ?? Decode(13, 263, 18);
		}

		public static string FeedbackLinkName()
		{
			return CachedStrings[14] ?? Decode(14, 281, 15);
		}

		public static string DiagnosticLinkName()
		{
			return CachedStrings[15] ?? Decode(15, 296, 13);
		}

		public static string CredentialsLinkName()
		{
			return CachedStrings[16] ?? Decode(16, 309, 21);
		}

		public static string OptionsLinkName()
		{
			return CachedStrings[17] ?? Decode(17, 330, 10);
		}

		public static string FileSystemLinkName()
		{
			return CachedStrings[18] ?? Decode(18, 340, 13);
		}

		public static string AmazonLinkName()
		{
			return CachedStrings[19] ?? Decode(19, 353, 19);
		}

		public static string HelpLinkName()
		{
			return CachedStrings[20] ?? Decode(20, 372, 8);
		}

		public static string FormResourceName()
		{
			return CachedStrings[21] ?? Decode(21, 380, 5);
		}

		/// <summary>
		/// Slices are contiguous: Text0 covers bytes 0 to 53 and Text1 starts at 54. This last
		/// slice starts at 385 and runs 15 bytes, ending at 399, the last index of the 400-byte
		/// array.
		/// </summary>
		public static string FormName()
		{
			return CachedStrings[22] ?? Decode(22, 385, 15);
		}
	}
}
