/*
 * Entry point of the backup console: it hooks crash handlers and logging, copies settings from an
 * earlier installation into the default settings folder when that folder has no matching files
 * yet, then applies the configured log file, log level and proxy settings. The command line is
 * parsed next. The first maintenance option found runs one action and returns an exit code to the
 * calling process, showing any error over the window whose handle came with the main-window
 * option. Without such an option it asks for the master password, checks the license and may show
 * a license form. It then runs the main console window when there are no arguments, and the
 * plan-creation window with them. The finally block always logs request counters when enabled and
 * removes temp files, whichever path returned.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using TorbeRo.Backup.Console;
using TorbeRo.Backup.Console.Controls.Options;
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Engine;
using TorbeRo.Base;
using Resources = TorbeRo.Backup.Product.Resources;
using ConsoleResources = TorbeRo.Backup.Console.Properties.Resources;
using PlanStore = PlanRepository;
using MessageLogger = WindowsServerClient;
using AccountPrivileges = ServiceAccountManager;

internal static class Launcher
{
	public const string MainWindowCommand = "/mainwindow";
	public const string RemoveDiskDriverCommand = "/removediskdriver";
	public const string InstallDiskDriverCommand = "/installdiskdriver";
	public const string ReleaseLicenseCommand = "/releaselicense";
	public const string StopServiceCommand = "/stopservice";
	public const string StartServiceCommand = "/startservice";
	public const string RestartServiceCommand = "/restartservice";
	public const string ServiceAccountCommand = "/serviceaccount";
	public const string EditAccountNameCommand = "/editaccountname";
	public const string CreateEventSourceCommand = "/createeventsource";
	/// <summary>
	/// Exit codes for the maintenance commands: ExitCodeSuccess after a driver action succeeds,
	/// ExitCodeReboot after the service actions and a successful account edit, and ExitCodeFailure
	/// (int.MinValue) on any failure there or when the master password dialog is not confirmed.
	/// </summary>
	public const int ExitCodeSuccess = 1000;
	public const int ExitCodeReboot = 2000;
	public static int ExitCodeFailure = int.MinValue;

	/// <summary>
	/// Windows Forms dialogs and message boxes need the main thread to be a single-threaded
	/// apartment.
	/// </summary>
	[STAThread]
	static int Main(string[] args)
	{
		// The outer try/finally makes the counter dump and temp file cleanup run on every early
		// return, not only when a window closes.
		try
		{
			try
			{
				// Registered before anything else so that failures in the migration or the parsing
				// also reach the fatal log and the details dialog.
				AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(false);

				// Sized before the first Log call, while the log file name and level are only
				// assigned further down, after the migration.
				TordaFenLogger.InMemoryEventListSize = EngineSettings.Instance.LogInMemoryEventListSize;
				Log.NoticeFormat("ConsoleMain", new object[0]);
				Log.NoticeFormat("Version", new object[] { EngineSettings.ProductName, FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion });

				// move settings and log files of an earlier installation before the default settings folder is used
				if (FeatureFlags.l() && DirectoryHelper.GetFiles(EngineSettings.DefaultSettingsFolder, Localization.ResourceKeys.Om()).Length == 0)
				{
					DirectoryInfo appUserFolder;
					DirectoryInfo appFolder;
					// Trace level while migrating, so each folder choice and copy is logged; the
					// configured level replaces it at 127.
					TordaFenLogger.LoggingLevel = LoggingLevel.Trace;
					// The first candidate folder found under common application data wins, checked
					// in this order: Exchange, SQL and System Image (each only when
					// FeatureFlags.L() holds), then SE when any of n, M or R holds, else the
					// default folder. The per-user folder always uses the same name under local
					// application data.
					if (FeatureFlags.L() && new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + Resources.ApplicationDataFolderExchange).Exists)
					{
						Log.InfoFormat4("MigrateSettings", Resources.ApplicationDataFolderExchange);
						Log.InfoFormat4("MigrateSettingsUser", Resources.ApplicationDataFolderExchange);
						appUserFolder = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + Resources.ApplicationDataFolderExchange);
						appFolder = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + Resources.ApplicationDataFolderExchange);
					}
					else if (FeatureFlags.L() && new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + Resources.ApplicationDataFolderSQL).Exists)
					{
						Log.InfoFormat4("MigrateSettings", Resources.strProductNameSQL);
						Log.InfoFormat4("MigrateSettingsUser", Resources.strProductNameSQL);
						appUserFolder = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + Resources.ApplicationDataFolderSQL);
						appFolder = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + Resources.ApplicationDataFolderSQL);
					}
					else if (FeatureFlags.L() && new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + Resources.ApplicationDataFolderSystemImage).Exists)
					{
						Log.InfoFormat4("MigrateSettings", Resources.ApplicationDataFolderSystemImage);
						Log.InfoFormat4("MigrateSettingsUser", Resources.ApplicationDataFolderSystemImage);
						appUserFolder = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + Resources.ApplicationDataFolderSystemImage);
						appFolder = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + Resources.ApplicationDataFolderSystemImage);
					}
					else
					{
						if ((FeatureFlags.n() || FeatureFlags.M() || FeatureFlags.R())
							&& new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + Resources.ApplicationDataFolderSE).Exists)
						{
							Log.InfoFormat4("MigrateSettings", Resources.strProductNameSE);
							Log.InfoFormat4("MigrateSettingsUser", Resources.strProductNameSE);
							appUserFolder = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + Resources.ApplicationDataFolderSE);
							appFolder = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + Resources.ApplicationDataFolderSE);
						}
						else
						{
							// This fallback picks folders without checking that they exist; the
							// Exists test below then skips the migration.
							Log.InfoFormat4("MigrateSettings", Resources.strProductName);
							Log.InfoFormat4("MigrateSettingsUser", Resources.strProductName);
							appUserFolder = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + Resources.ApplicationDataFolder);
							appFolder = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + Resources.ApplicationDataFolder);
						}
					}
					if (appFolder.Exists)
					{
						// License data is read from the common folder even when settings live in
						// the user folder, because it decides which folder is copied.
						LicenseData licenseData = LicenseData.A(PathHelper2.a(appFolder.FullName, Localization.ResourceKeys.OO()));
						bool isCommonUserMode = licenseData.CommonUserMode;
						// CommonUserMode true copies the shared folder, false the current user's
						// folder.
						DirectoryInfo appOldFolder = isCommonUserMode ? appFolder : appUserFolder;
						if (appOldFolder.Exists)
						{
							// skipSystemFolder true leaves out the top-level files named by OO and
							// Oo and the subfolder named by ol; the license file is copied
							// separately below.
							CopyDir(appOldFolder, new DirectoryInfo(EngineSettings.DefaultSettingsFolder), true);
						}
						FileInfo[] licenseFiles = appFolder.GetFiles(Localization.ResourceKeys.Oo());
						if (licenseFiles.Length > 0)
						{
							// Only the first file matching the Oo pattern is copied, overwriting
							// any file already at the target.
							licenseFiles[0].CopyTo(AppSettingsStore.d(), true);
						}
						Log.Info2("MoveSettingsLogFiles");

						// The user email migrates with the license; it is copied into the live
						// instance before LicenseData.b() runs.
						LicenseData.Instance.UserEmail = licenseData.UserEmail;
						LicenseData.b();

						// The folder is refreshed before the log path is rebuilt from it, so the
						// saved log file name points into the new default folder.
						EngineSettings.UpdateDefaultSettingsFolder();

						EngineSettings.Instance.LogFileName = Path.Combine(EngineSettings.DefaultSettingsFolder, Localization.ResourceKeys.Op() + EngineSettings.CommonLogFileName);

						EngineSettings.Save();
					}
				}

				// The logger switches to the configured file and level only now, after migration
				// has run at Trace.
				TordaFenLogger.LogFileName = EngineSettings.Instance.LogFileName;
				TordaFenLogger.LoggingLevel = EngineSettings.Instance.LoggingLevel;
				TordaFenLogger.SaveInMemoryEvents(EngineSettings.Instance.LoggingLevel);

				StartupInitializer.ApplyProxySettings();

				// The server check applies only when FeatureFlags.l() is false and no arguments
				// were given: on a processor/OS check that passes ProcessorInfo.B() outside an
				// Amazon WorkSpace, the user is told and the program exits with 0. Command-line
				// runs skip it.
				if (!FeatureFlags.l())
					if (args == null || args.Length < 1)
						if (ProcessorInfo.B() && !EngineSettings.IsAmazonWorkspace)
						{
							Log.Error2("CannotRunDesktopVersionOnServerOS");
							MessageBox.Show(string.Format(ConsoleResources.strCannotRunDesktopVersionOnServerOS, EngineSettings.ProductName), EngineSettings.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
							return 0;
						}

				AppSettingsStore.ApplyProxySettings();

				// Option names and help texts come from resource keys. Options given a value name
				// take a value, and the main-window option's value is read as a number and used as
				// a window handle.
				CommandLineParser arguments = new CommandLineParser();
				arguments.SetDescription(Localization.ResourceKeys.Oq());

				CommandOption releaseLicenseOption = new CommandOption(Localization.ResourceKeys.OR(), Localization.ResourceKeys.Or());
				releaseLicenseOption.GetValueNames().Add(Localization.ResourceKeys.OS());
				arguments.AddOption(releaseLicenseOption);

				CommandOption createEventSourceOption = new CommandOption(Localization.ResourceKeys.Os(), Localization.ResourceKeys.OT());
				arguments.AddOption(createEventSourceOption);

				CommandOption mainWindowOption = new CommandOption(Localization.ResourceKeys.Ot(), Localization.ResourceKeys.OU());
				mainWindowOption.GetValueNames().Add(Localization.ResourceKeys.Ou());
				arguments.AddOption(mainWindowOption);

				CommandOption removeDiskDriverOption = new CommandOption(Localization.ResourceKeys.OV(), Localization.ResourceKeys.Ov());
				removeDiskDriverOption.GetValueNames().Add(Localization.ResourceKeys.OW());
				arguments.AddOption(removeDiskDriverOption);

				CommandOption installDiskDriverOption = new CommandOption(Localization.ResourceKeys.Ow(), Localization.ResourceKeys.OX());
				installDiskDriverOption.GetValueNames().Add(Localization.ResourceKeys.Ox());
				arguments.AddOption(installDiskDriverOption);

				CommandOption serviceAccountOption = new CommandOption(Localization.ResourceKeys.OY(), Localization.ResourceKeys.Oy());
				arguments.AddOption(serviceAccountOption);

				CommandOption restartServiceOption = new CommandOption(Localization.ResourceKeys.OZ(), Localization.ResourceKeys.Oz());
				arguments.AddOption(restartServiceOption);

				CommandOption startServiceOption = new CommandOption(Localization.ResourceKeys.oA(), Localization.ResourceKeys.oa());
				arguments.AddOption(startServiceOption);

				CommandOption editAccountOption = new CommandOption(Localization.ResourceKeys.oB(), Localization.ResourceKeys.ob());
				editAccountOption.GetValueNames().Add(Localization.ResourceKeys.oC());
				arguments.AddOption(editAccountOption);

				CommandOption saveAllOption = new CommandOption(Localization.ResourceKeys.oc(), Localization.ResourceKeys.oD());
				saveAllOption.GetValueNames().Add(Localization.ResourceKeys.od());
				arguments.AddOption(saveAllOption);

				// The checks below run in this order, and the first option present returns at
				// once; so with both remove and install driver given, only the removal runs.
				arguments.Parse(args);

				if (releaseLicenseOption.IsPresent())
				{
					// Release license and event source creation return 0, not ExitCodeSuccess.
					ConsoleActions.ReleaseLicense(null, ConsoleResources.strReleaseLicenseMessage2);
					return 0;
				}
				if (createEventSourceOption.IsPresent())
				{
					ConsoleActions.EnsureEventSource();
					return 0;
				}
				if (removeDiskDriverOption.IsPresent())
				{
					try
					{
						VirtualDiskOptions.UninstallDriver();
						return ExitCodeSuccess;
					}
					catch (Exception ex)
					{
						Log.ErrorWithException("RemoveDriver", ex);
						// Without a usable main-window handle the error is only logged and the
						// caller sees just ExitCodeFailure.
						if (mainWindowOption.IsPresent() && mainWindowOption.HasValue())
						{
							OwnerWindow form = new OwnerWindow();
							// OwnerWindow wraps the caller's handle so the message box is owned by
							// the calling process's window.
							form.SetHandle(new IntPtr(mainWindowOption.GetNumber()));
							MessageBox.Show(form, ex.Message, ConsoleActions.ProductTitle(), MessageBoxButtons.OK);
						}
						return ExitCodeFailure;
					}
				}
				if (installDiskDriverOption.IsPresent())
				{
					try
					{
						VirtualDiskOptions options = new VirtualDiskOptions();
						// With no handle passed, the installer gets an owner wrapping IntPtr.Zero;
						// a false result from TryInstallDriver is reported as ExitCodeFailure.
						IntPtr handle = IntPtr.Zero;
						if (mainWindowOption.IsPresent() && mainWindowOption.HasValue())
						{
							handle = new IntPtr(mainWindowOption.GetNumber());
						}
						OwnerWindow owner = new OwnerWindow();
						owner.SetHandle(handle);
						return options.TryInstallDriver(owner) ? ExitCodeSuccess : ExitCodeFailure;
					}
					catch (Exception ex)
					{
						Log.ErrorWithException("InstallDriver", ex);
						if (mainWindowOption.IsPresent() && mainWindowOption.HasValue())
						{
							OwnerWindow form = new OwnerWindow();
							form.SetHandle(new IntPtr(mainWindowOption.GetNumber()));
							MessageBox.Show(form, ex.Message, ConsoleActions.ProductTitle(), MessageBoxButtons.OK);
						}
						return ExitCodeFailure;
					}
				}
				if (serviceAccountOption.IsPresent())
				{
					try
					{
						// The service-account, start and restart actions report ExitCodeReboot on
						// success and ExitCodeFailure on any exception.
						AccountPrivileges.a(true);
						return ExitCodeReboot;
					}
					catch (Exception ex)
					{
						Log.ErrorWithException("ControlService", ex);
						if (mainWindowOption.IsPresent() && mainWindowOption.HasValue())
						{
							OwnerWindow form = new OwnerWindow();
							form.SetHandle(new IntPtr(mainWindowOption.GetNumber()));
							MessageBox.Show(form, ex.Message, ConsoleActions.ProductTitle(), MessageBoxButtons.OK);
						}
						return ExitCodeFailure;
					}
				}
				if (startServiceOption.IsPresent())
				{
					try
					{
						AccountPrivileges.d();
						return ExitCodeReboot;
					}
					catch (Exception ex)
					{
						Log.ErrorWithException("ControlService", ex);
						if (mainWindowOption.IsPresent() && mainWindowOption.HasValue())
						{
							OwnerWindow form = new OwnerWindow();
							form.SetHandle(new IntPtr(mainWindowOption.GetNumber()));
							MessageBox.Show(form, ex.Message, ConsoleActions.ProductTitle(), MessageBoxButtons.OK);
						}
						return ExitCodeFailure;
					}
				}
				if (restartServiceOption.IsPresent())
				{
					try
					{
						AccountPrivileges.A(true);
						return ExitCodeReboot;
					}
					catch (Exception ex)
					{
						Log.ErrorWithException("RestartService", ex);
						if (mainWindowOption.IsPresent() && mainWindowOption.HasValue())
						{
							OwnerWindow form = new OwnerWindow();
							form.SetHandle(new IntPtr(mainWindowOption.GetNumber()));
							MessageBox.Show(form, ex.Message, ConsoleActions.ProductTitle(), MessageBoxButtons.OK);
						}
						return ExitCodeFailure;
					}
				}
				// Editing the account needs a main-window handle as well; without one this option
				// is ignored and normal startup continues.
				if (editAccountOption.IsPresent() && mainWindowOption.IsPresent() && mainWindowOption.HasValue())
				{
					OwnerWindow owner = new OwnerWindow();
					owner.SetHandle(new IntPtr(mainWindowOption.GetNumber()));
					try
					{
						// saveAll stays true unless the save-all option carries a number; 1 keeps
						// it true and any other number, such as 0, makes it false.
						bool saveAll = true;
						if (saveAllOption.IsPresent() && saveAllOption.HasValue())
						{
							saveAll = saveAllOption.GetNumber() == 1;
						}
						bool res = ConsoleActions.ConfigureServiceLogonForWindow(owner, saveAll);
						return res ? ExitCodeReboot : ExitCodeFailure;
					}
					catch (Exception ex)
					{
						Log.ErrorWithException("EditStorageAccounts", ex);
						if (mainWindowOption.IsPresent() && mainWindowOption.HasValue())
						{
							MessageBox.Show(owner, ex.Message, ConsoleActions.ProductTitle(), MessageBoxButtons.OK);
						}
						return ExitCodeFailure;
					}
				}

				// The master password gates both the license step and every window; cancelling the
				// prompt returns ExitCodeFailure.
				if (!String.IsNullOrEmpty(AppSettingsStore.Instance.MasterPassword))
				{
					AskMasterPassword dlg = new AskMasterPassword(AppSettingsStore.Instance.MasterPassword);
					if (dlg.ShowDialog() != DialogResult.OK)
					{
						return ExitCodeFailure;
					}
				}

				bool licenseChecked = EditionInfo.A();
				if (!licenseChecked)
				{
					Form requestForm = null;

					// A wrong product, a license error or any other failure from
					// LicenseManager.f() ends the program with 1. From LicenseManager.F() a
					// NoLicenseException is only logged, a LicenseException is shown and startup
					// continues, and any other exception ends with 1.
					if (Resources.VLicensing)
					{
						try
						{
							LicenseManager.f();
						}
						catch (WrongProductException ex)
						{
							Log.ErrorFormat6(ex.Message, new object[0]);
							MessageBox.Show(ex.Message, ConsoleActions.ProductTitle(), MessageBoxButtons.OK, MessageBoxIcon.Error);
							return 1;
						}
						catch (LicenseException ex)
						{
							Log.ErrorFormat6(ex.Message, new object[0]);
							MessageBox.Show(ex.Message, ConsoleActions.ProductTitle(), MessageBoxButtons.OK, MessageBoxIcon.Error);
							return 1;
						}
						catch (Exception ex)
						{
							Log.Error2(ex);
							MessageBox.Show(ex.Message, ConsoleActions.ProductTitle(), MessageBoxButtons.OK, MessageBoxIcon.Error);
							return 1;
						}
						try
						{
							LicenseManager.F();
						}
						catch (NoLicenseException ex)
						{
							Log.ErrorFormat6(ex.Message, new object[0]);
						}
						catch (LicenseException ex)
						{
							Log.ErrorFormat6(ex.Message, new object[0]);
							MessageBox.Show(ex.Message, ConsoleActions.ProductTitle(), MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
						catch (Exception ex)
						{
							Log.Error2(ex);
							MessageBox.Show(ex.Message, ConsoleActions.ProductTitle(), MessageBoxButtons.OK, MessageBoxIcon.Error);
							return 1;
						}
						requestForm = new SpecifyLicenseFileDialog();
					}
					else
					{
						requestForm = new UnregisteredForm();
					}

					// Registered before the message loop starts so UI-thread exceptions go to the
					// details dialog.
					Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);

					Application.Run(requestForm);

					// Closing the license form with anything but OK exits with 0.
					if (requestForm.DialogResult != DialogResult.OK)
					{
						Log.Info2("Exit");
						return 0;
					}

					// The license state is read again after the form closes; this combination of
					// results still ends the program with 0 instead of opening a window.
					if (!EditionInfo.A() && EditionInfo.a() && !EditionInfo.H() && EditionInfo.E() != LicenseStatus.Unknown)
					{
						Log.Info2("Exit");
						return 0;
					}
				}
				if (args == null || args.Length < 1)
				{
					RunMainForm();
					return 0;
				}
				CreateBackupPlan plan = new CreateBackupPlan();
				// The form "<key oh> <path>" passes parameters through a Unicode text file, one
				// per line; the file is deleted once read. Any other argument list goes to the
				// plan unchanged.
				if (args.Length == 2 && args[0].Equals(Localization.ResourceKeys.oh()))
				{
					string path = args[1];
					plan.InputParameters = File.ReadAllLines(path, Encoding.Unicode);
					File.Delete(path);
				}
				else
				{
					plan.InputParameters = args;
				}
				Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);

				Application.Run(plan);
			}
			catch (WebException ex)
			{
				Log.FatalWithException(Localization.ResourceKeys.oI(), ex);
				// Web errors get a message box that offers proxy settings; both catches fall
				// through to the finally block and return 0.
				MessageBoxWithProxy.Show(ex.Message);
			}
			catch (Exception ex)
			{
				Log.FatalWithException(Localization.ResourceKeys.oI(), ex);
				MessageBox.Show(ex.Message, EngineSettings.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		finally
		{
			// Each registered counter is logged with its key and two of its values before exit.
			if (EngineSettings.Instance.LogRequestCountersOnExit == true)
			{
				Dictionary<string, RequestCounter> rcDict = RequestCounterRegistry.Instance().Dump();
				foreach (KeyValuePair<string, RequestCounter> entry in rcDict)
				{
					Log.NoticeFormat("ProcRequestCounter", new object[] { entry.Key, entry.Value.avE, entry.Value.ave });
				}
			}
			ApplicationCleanup.Instance().CleanupTempFiles();
		}
		// Reached after a handled exception or after a window's message loop ends.
		return 0;
	}

	#region Exception handling
	/// <summary>
	/// Exception objects are logged as fatal and shown in the details dialog; a failure of that
	/// dialog is swallowed so the handler itself does not throw. Other thrown objects are only
	/// logged.
	/// </summary>
	static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
	{
		if (e.ExceptionObject is Exception)
		{
			Log.FatalWithException("CurrentDomainUnhandledException", (Exception)e.ExceptionObject);
			try
			{
				AdvancedExceptionDetails form = new AdvancedExceptionDetails((Exception)e.ExceptionObject);
				form.ShowDialog();
			}
			catch { }
		}
		else
		{
			Log.FatalFormat5("GetDebugException", e.ExceptionObject);
		}
	}

	/// <summary>
	/// Handles exceptions raised on the UI thread while a message loop runs, using the same
	/// log-then-dialog steps as the handler above.
	/// </summary>
	static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
	{
		Log.FatalWithException("ApplicationThreadException", e.Exception);
		try
		{
			AdvancedExceptionDetails form = new AdvancedExceptionDetails(e.Exception);
			form.ShowDialog();
		}
		catch { }
	}
	#endregion

	static void RunMainForm()
	{
		// PlanStore.A gets its logger before the console form is built; on the first start the
		// background check and PlanStore.C() are skipped.
		PlanStore.A(new MessageLogger(Localization.ResourceKeys.ok()));
		if (!AppSettingsStore.IsFirstStart())
		{
			ConsoleActions.DoBackgroundCheck(null, null);
			PlanStore.C();
		}

		ConsoleForm frmConsole = new ConsoleForm();
		Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);

		Application.Run(frmConsole);
	}

	#region copy dir
	// Copies the contents of input directory to the output directory.
	static void CopyDir(DirectoryInfo input, DirectoryInfo output, bool skipSystemFolder)
	{
		// The output folder is created on demand, so a missing default settings folder is not an
		// error.
		if (!DirectoryHelper.Exists(output.FullName))
			Directory.CreateDirectory(output.FullName);
		foreach (FileInfo file in input.GetFiles())
		{
			// With skipSystemFolder true, files whose names equal OO or Oo, ignoring case, are
			// skipped; false copies every file, and existing targets are overwritten.
			if (!file.Name.Equals(Localization.ResourceKeys.OO(), StringComparison.InvariantCultureIgnoreCase) || !skipSystemFolder)
				if (!file.Name.Equals(Localization.ResourceKeys.Oo(), StringComparison.InvariantCultureIgnoreCase) || !skipSystemFolder)
				{
					Log.Info2(string.Format("CopyFileIntoFolder", output.FullName, file.Name));
					file.CopyTo(Path.Combine(output.ToString(), file.Name), true);
				}
		}
		foreach (DirectoryInfo directory in input.GetDirectories())
		{
			// The subfolder is created before its name is checked, so a skipped ol folder still
			// appears, empty, in the output. Recursion passes false, so the skip rules apply only
			// at the top level.
			DirectoryInfo next = output.CreateSubdirectory(directory.Name);
			if (!next.Name.Equals(Localization.ResourceKeys.ol(), StringComparison.InvariantCultureIgnoreCase) || !skipSystemFolder)
				CopyDir(directory, next, false);
		}

	}
	#endregion
}
