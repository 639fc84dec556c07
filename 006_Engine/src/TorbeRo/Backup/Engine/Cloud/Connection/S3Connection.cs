/*
 * Represents an Amazon S3 account on top of the shared S3-compatible base, adding a GovCloud flag
 * that flows into settings, copying and equality. When a backup file carries import options,
 * uploads are redirected from the cloud to a local device folder that mirrors the object key, so
 * the device can be shipped to the Import/Export service. CreateJob registers that device, and its
 * colon substitution undoes the escaping done by GetImportFolderPath. Lifecycle rules that move
 * prefixes to archival storage are read through a per-bucket cache, handed out as deep clones,
 * edited and written back.
 */
using System;
using System.Collections.Generic;
using IO = System.IO;
using ICSharpCode.SharpZipLib.Zip;

using TorbeRo.Base;
using System.Xml.Serialization;
using TorbeRo.Base.Exceptions;
using TorbeRo.Backup.Engine.Plan;

using TorbeRo.S3Client;
using TorbeRo.S3Client.Data;
using TorbeRo.S3Client.ImportExport;
using TorbeRo.S3Client.ImportExport.Data;
using TorbeRo.Client;
using TorbeRo.Client.Command;
using TorbeRo.Client.S3;


namespace TorbeRo.Backup.Engine.Cloud.Connection
{
	/// <summary>
    /// AWS S3 account representation.
	/// </summary>
	[Serializable]
    [System.Reflection.Obfuscation]
    public class S3Connection : S3CommonConnection
	{
		public S3Connection()
			: base()
		{ }

        /// <summary>
        /// The access key doubles as the account identifier.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
		public override string AccountID
		{
			get { return Key; }
		}

        [System.Xml.Serialization.XmlIgnore]
		public override string CloudType
		{
			get { return "S3"; }
		}

		public bool GovCloud { get; set; }

		public override bool IsSupportRRS
		{
			get { return true; }
		}

		public override bool IsSupportSSE
		{
			get { return true; }
		}

		public override bool IsSupportSignedUrl
		{
			get { return true; }
		}

		public override bool IsSupportSimpleDifferential
		{
			get { return true; }
		}

		public override long SimpleDifferentialLimit
		{
			get { return 5368709120L; }
		}

		public override bool IsSupportAdvancedDifferential
		{
			get { return true; }
		}

        public override bool IsRestoreLimitRequired
        {
            get
            {
                return true;
            }
        }

        public override bool IsCloudAccountValid()
		{
			if (string.IsNullOrEmpty(Key))
				return false;

			if (string.IsNullOrEmpty(SecretKey))
				return false;

			return true;
		}

		/// <summary>
		/// Drops the first BackupPrefix.Length characters of the object name, so the name is
		/// assumed to begin with the prefix; a shorter name makes Substring throw. Slashes become
		/// backslashes and colons are escaped. Example: DevicePath "E:\" and name BackupPrefix +
		/// "C:/Docs/a.txt" give "E:\C$CBCOLON$\Docs\a.txt".
		/// </summary>
		public string GetImportFolderPath(FileRecord destInfo, ImportSettings importSettings)
		{
			var importPath = string.Format("{0}{1}{2}", importSettings.DevicePath.TrimEnd('\\'),
				'\\', destInfo.Name.Substring(BackupPrefix.Length).Replace('/', '\\').Replace(":", AmazonImportExportColonReplacement));
			return importPath;
		}

		public override TorbeRo.Client.Options.Settings GetSettings()
		{
			var firstResult = base.GetSettings();
			// The cast throws InvalidCastException unless the base result is an S3Settings.
			var result = (TorbeRo.Client.Options.S3Settings)firstResult;
			result.IsGovCloudAccount = GovCloud;

			return result;
		}

		/// <summary>
		/// Without import options the normal cloud upload is used. With them, the arguments are
		/// rebuilt so the file is written to a local folder on the import device, using a
		/// file-system command context.
		/// </summary>
		public override CommandEventArgs GetUploadCommandEventArgs(BackupFile2 source)
		{
			if (source.ImportOptions == null)
			{
				return base.GetUploadCommandEventArgs(source);
			}

			var importFolderPathInfo = GetImportFolderPath(source.ResolveCloudPath,source.ImportOptions);
			var fileFactory = BaseConnection.GetLocalPhysicalFileInstance();
			var importFolderPath = fileFactory.GetFolder(importFolderPathInfo, true);
			// Set before the base call, so the base already sees the source in import mode.
			source.IsImportMode = true;
			var result = base.GetUploadCommandEventArgs(source);
			// These are overwritten after the base call, replacing its cloud target with the local
			// folder and a file-system context.
			result.TargetFolder = importFolderPath;
			result.Context = FileSystemConnection.FileSystemCommandFactory.CreateContext();
			return result;
		}

		/// <summary>
		/// In import mode the commands come from the file-system factory, fed with the redirected
		/// arguments above, instead of the base's S3 commands.
		/// </summary>
		public override List<BackupCommand> GetUploadCommands(BackupFile2 source)
		{
			if (source.ImportOptions == null)
			{
				return base.GetUploadCommands(source);
			}

			CommandEventArgs args = GetUploadCommandEventArgs(source);
			return FileSystemConnection.FileSystemCommandFactory.CreateCommands(args);
		}

		/// <summary>
		/// Differential uploads follow the same redirection, but only TargetFolder is replaced
		/// here; the context built by getUploadDiffCommandEventArgs is kept.
		/// </summary>
		public override CommandEventArgs GetUploadDiffCommandEventArgs(ChunkedBackupFile source)
		{
			if (source.ImportOptions == null)
			{
				return base.GetUploadDiffCommandEventArgs(source);
			}

			var result = getUploadDiffCommandEventArgs(source);
			var importFolderPath = GetImportFolderPath(source.ResolveCloudPath,source.ImportOptions);
			result.TargetFolder = BaseConnection.GetLocalPhysicalFileInstance().GetFolder(importFolderPath, true);
			source.IsImportMode = true;
			return result;
		}

		public override BaseConnection CreateInstance()
		{
			return new S3Connection();
		}

		/// <summary>
		/// The cast throws if con is not an S3Connection; GovCloud is copied before the shared
		/// fields.
		/// </summary>
		public override void CopyTo(BaseConnection con)
		{
			((S3Connection)con).GovCloud = GovCloud;

			base.CopyTo(con);
		}

		public override bool IsEqual(BaseConnection con)
		{
			if (!(con is S3Connection))
				return false;

			var s3con = (S3Connection)con;
			if (s3con.GovCloud != GovCloud)
				return false;

			return base.IsEqual(con);
		}

		protected override TorbeRo.Client.Options.S3SettingsBase GetSettingsIntance()
		{
			return new TorbeRo.Client.Options.S3Settings();
		}

		/// <summary>
		/// When the base yields no folder, a new S3BucketFolder is built for this server and name,
		/// so the result is not null.
		/// </summary>
		public override CloudFolder GetBucket(string bucket)
		{
			var result = base.GetBucket(bucket);
			if (result == null)
			{
				result = new S3BucketFolder(GetServer(), bucket, true);
			}

			return result;
		}

        #region Amazon import/export
		/// <summary>
		/// GetImportFolderPath writes this token in place of each colon, since Windows file names
		/// cannot hold colons; CreateJob registers the reverse substitution so the keys get their
		/// colons back.
		/// </summary>
		public const string AmazonImportExportColonReplacement = "$CBCOLON$";

		/// <summary>
		/// Submits an encrypted import job for the device under the bucket and backup prefix. It
		/// returns the job ID and puts the shipping address in awsShippingAddress. On failure it
		/// logs the key, the manifest with the password masked, and the caller's ARN when that
		/// lookup works, then rethrows the original exception.
		/// </summary>
		public string CreateJob(string deviceID, string trueCryptPassword, AddressData addressData, string notificationEmail, bool useRRS, out string awsShippingAddress)
		{
			string manifestString = string.Empty;
			try
			{
				var manifest = new AwsManifest();
				manifest.AccessKeyId = Key;
				manifest.LogLevel = JobLogLevelStatus.Extended;
				manifest.ReturnAddress = addressData;
				manifest.Bucket = Bucket;
				manifest.DeviceId = deviceID;
				manifest.LastModifiedTimeMetadata = "cb-modifiedtime";
				// These patterns are anchored at the start of the relative path, so only these
				// system folders at the device root are skipped.
				manifest.IgnorePatterns.Add(@"^RECYCLER/");
				manifest.IgnorePatterns.Add(@"^System Volume Information/");
				manifest.Prefix = BackupPrefix;
				manifest.ProductName = EngineSettings.ProductName;
				manifest.ProductVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
				manifest.Substitutions.Add(AmazonImportExportColonReplacement, ":");
				manifest.UseReducedRedundancy = useRRS;
				manifest.NotificationEmail = notificationEmail;
				manifest.IsEncrypted = true;
				manifest.TrueCryptPassword = trueCryptPassword;

				manifestString = manifest.ToString();
				var service = new ImportExportService(Key, SecretKey);
				var res = service.CreateJob(JobType.Import, manifestString, false);

				awsShippingAddress = res.AwsShippingAddress;
				return res.JobId;
			}
			catch (Exception e)
			{
				Log2.Error2("Error on creating job", e);
				Log2.ErrorFormat5("Key: {0}", Key);
                // An empty password is not passed to Replace, which throws on an empty old value;
                // the manifest is then logged as is, and it is still empty if the failure came
                // before ToString.
                Log2.ErrorFormat5("Mainfest: {0}", string.IsNullOrEmpty(trueCryptPassword) ? manifestString : manifestString.Replace(trueCryptPassword, "********"));
                try
                {
                    Log2.ErrorFormat5("Arn: {0}", ImportExportClient.Create(GetSettings()).GetUser().GetArn());
                }
                catch (Exception arnException)
                {
                    Log2.Error2("Error on getting Arn", arnException);
                }
				throw;
			}
		}

		public GetStatusResult GetImportJobStatus(string jobID)
		{
			try
			{
				var service = new ImportExportService(Key, SecretKey);
				return service.GetStatus(jobID);
			}
			catch (Exception ex)
			{
				Log2.Error2("Error on getting job status", ex);
				throw;
			}
		}

		/// <summary>
		/// Maps the job's progress code to a localized message. A Pending job is refined by device
		/// location, and codes without a resource fall back to the service's own message. Errors
		/// come back as the exception message instead of being thrown.
		/// </summary>
		public string GetImportStatusDescription(string jobID)
		{
			try
			{
				var service = new ImportExportService(Key, SecretKey);
				var result = service.GetStatus(jobID);
				switch (result.ProgressCode)
				{
					case JobProgressStatus.Cancelled:
						return TorbeRo.Backup.Engine.Properties.Resources.importCancelled;
					case JobProgressStatus.DeviceError:
						return TorbeRo.Backup.Engine.Properties.Resources.importDeviceError;
					case JobProgressStatus.Expired:
						return TorbeRo.Backup.Engine.Properties.Resources.importExpired;
					case JobProgressStatus.InProgress:
						return TorbeRo.Backup.Engine.Properties.Resources.importInProgress;
					case JobProgressStatus.InvalidSignature:
						return TorbeRo.Backup.Engine.Properties.Resources.importInvalidSignature;
					case JobProgressStatus.MissingDevice:
						return TorbeRo.Backup.Engine.Properties.Resources.importMissingDevice;
					case JobProgressStatus.MissingSignature:
						return TorbeRo.Backup.Engine.Properties.Resources.importMissingSignature;
					case JobProgressStatus.Pending:
						if (result.LocationCode == DeviceLocationStatus.NotStaged)
						{
							return TorbeRo.Backup.Engine.Properties.Resources.importPending;
						}
						else if (result.LocationCode == DeviceLocationStatus.StagedForReverse)
						{
							return TorbeRo.Backup.Engine.Properties.Resources.importYouCanSendDiskToAWS;
						}
						else if (result.LocationCode == DeviceLocationStatus.PendingReturn)
						{
							return TorbeRo.Backup.Engine.Properties.Resources.importDeviceReturned;
						}
						else
						{
							return result.LocationMessage;
						}
					case JobProgressStatus.Success:
						return TorbeRo.Backup.Engine.Properties.Resources.importSuccess;
					case JobProgressStatus.SuccessWithErrors:
						return TorbeRo.Backup.Engine.Properties.Resources.importSuccessWithErrors;
					case JobProgressStatus.UnsupportedDeviceType:
						return TorbeRo.Backup.Engine.Properties.Resources.importUnsupportedDeviceType;
					case JobProgressStatus.UnsupportedFileFormat:
						return TorbeRo.Backup.Engine.Properties.Resources.importUnsupportedFileFormat;
					case JobProgressStatus.UnsupportedPowerSupply:
						return TorbeRo.Backup.Engine.Properties.Resources.importUnsupportedPowerSupply;
					default:
						return result.ProgressMessage;
				}
			}
			catch (Exception ex)
			{
				Log2.Error2("Error on getting import job status", ex);
				return ex.Message;
			}
		}

		/// <summary>
		/// Cancel failures are logged and swallowed, so callers cannot tell whether the cancel
		/// succeeded.
		/// </summary>
		public void DeleteJob(string jobID)
		{
			try
			{
				var service = new ImportExportService(Key, SecretKey);
				service.CancelJob(jobID);
			}
			catch (Exception e)
			{
				Log2.Error2("Error on cancelling job", e);
			}
		}

		/// <summary>
		/// Rebuilds the manifest from the job's current manifest text split on '\n'; status errors
		/// propagate from GetImportJobStatus.
		/// </summary>
		public AwsManifest GetManifest(string jobID)
		{
			var job = GetImportJobStatus(jobID);
			var manifest = new AwsManifest();
			manifest.Load(new List<string>(job.CurrentManifest.Split(new[]{'\n'})));
			return manifest;
		}

		#region Lifecycle management
		/// <summary>
		/// Cached lifecycle configuration and the bucket it was read for; a change of Bucket forces
		/// a re-read.
		/// </summary>
		LifecycleConfiguration m_rules;
		string m_rulesBucket;

		/// <summary>
		/// Returns copy of lifecycle configuration
		/// </summary>
		public LifecycleConfiguration GetLifecycleConfiguration(CancelToken cancel = null)
		{
			if (m_rules == null || string.Compare(m_rulesBucket,Bucket) != 0)
			{
				try
				{
					var client = S3ClientFactory.Create(GetServer());
					m_rules = client.GetLifecycleConfiguration(Bucket, cancel);
					m_rulesBucket = Bucket;

				}
				catch (Exception e)
				{
					Log2.ErrorFormat5("Error on listing lifecycle rules", e);
					throw;
				}
			}

			// A deep clone is returned so callers can edit rules without altering the cache until
			// they apply them.
			return m_rules.DeepClone();
		}

		/// <summary>
		/// An empty rule list deletes the bucket's configuration rather than putting an empty one.
		/// The cache is replaced only after the call succeeds.
		/// </summary>
		public void ApplyLifecycleConfiguration(LifecycleConfiguration configuration, CancelToken cancel = null)
		{
			try
			{
				var client = S3ClientFactory.Create(GetServer());
				if (configuration.Rules.Count == 0)
				{
					client.DeleteLifecycleConfiguration(Bucket, cancel);
				}
				else
				{
					client.PutLifecycleConfiguration(Bucket, configuration, cancel);
				}
				m_rules = configuration;
			}
			catch (Exception e)
			{
				Log2.ErrorFormat5("Error on applying lifecycle rules", e);
				throw;
			}
		}

		/// <summary>
		/// Returns true when an enabled rule's prefix covers path, and then also sets
		/// subFolderSelected. Otherwise subFolderSelected is set if any rule, enabled or not,
		/// targets a folder below path. With Delimeter "/": path "a/b" with enabled rule "a/"
		/// returns true, while rule "a/b/c" alone returns false with subFolderSelected true.
		/// </summary>
		public bool IsMoveToGlacierRuleExist(string path, out bool subFolderSelected, CancelToken cancel = null)
		{
			subFolderSelected = false;

			var config = GetLifecycleConfiguration(cancel);
			foreach (var rule in config.Rules)
			{
				if (rule.Enabled && path.StartsWith(rule.Prefix, StringComparison.Ordinal))
				{
					subFolderSelected = true;
					return true;
				}
				// The delimiter is appended so that a rule for "a/bc" is not taken as a subfolder
				// of "a/b".
				var pathWithSlash = path.TrimEnd(Delimeter[0]) + Delimeter;
				if (rule.Prefix.StartsWith(pathWithSlash, StringComparison.Ordinal))
				{
					subFolderSelected = true;
				}
			}

			return false;
		}

		/// <summary>
		/// Adds an enabled rule with transition 0, so objects under path move to archival storage
		/// straight away. It does not check for duplicates, and the cache is updated once the rules are put.
		/// </summary>
		public void AddMoveToGlacierRule(string path, CancelToken cancel = null)
		{
			try
			{
				var config = GetLifecycleConfiguration(cancel);
				var newRule = new LifecycleRule();
				newRule.Enabled = true;
				newRule.Prefix = path;
				newRule.Transition = new LifecycleTransition(0, null);
				config.Rules.Add(newRule);
				var client = S3ClientFactory.Create(GetServer());
				client.PutLifecycleConfiguration(Bucket, config, cancel);
				m_rules = config;
			}
			catch (Exception e)
			{
				Log2.ErrorFormat5("Error on adding lifecycle rules", e);
				throw;
			}
		}

		/// <summary>
		/// Removes every enabled rule whose prefix covers path, parent-folder rules included, then
		/// writes the result back; if no rules remain, the configuration is deleted.
		/// </summary>
		public void RemoveMoveToGlacierRule(string path, CancelToken cancel = null)
		{
			try
			{
				var config = GetLifecycleConfiguration(cancel);
				// Iterating backwards keeps RemoveAt from shifting the indices still to be
				// visited.
				for (int i = config.Rules.Count - 1; i >= 0; i--)
				{

					if (config.Rules[i].Enabled && path.StartsWith(config.Rules[i].Prefix, StringComparison.Ordinal))
					{
						Log2.InfoFormat3("Rule removed: {0}. ID: {1}", config.Rules[i].Prefix, config.Rules[i].ID);
						config.Rules.RemoveAt(i);
					}
				}
				ApplyLifecycleConfiguration(config, cancel);
			}
			catch (Exception e)
			{
				Log2.ErrorFormat5("Error on removing lifecycle rules", e);
				throw;
			}

		}
		#endregion
        #endregion
	}
}
