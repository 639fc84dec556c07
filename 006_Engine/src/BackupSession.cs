/*
 * Wraps one Windows Server backup instance obtained from ServiceEventHub and turns its event-based
 * replies into blocking calls. The constructor creates the instance and subscribes to the hub's
 * message and installation-finished events, and Dispose undoes both. LoadItems and CalculateSize
 * each attach a reply handler, send a request, then block on Monitor.Wait until the reply or a
 * cancellation pulses. LoadItems keeps its first successful result, so later calls get that list
 * back. GetFreeSpace is a static helper over the local fixed drives.
 */
using System;
using System.Collections.Generic;
using TorbeRo.Backup.Engine.WindowsServer.BackupSubjects;
using TorbeRo.Backup.Engine.Properties;
using System.Linq;
using TorbeRo.Base.StreamImpl;
using System.Threading;
using Obfuscated.Strings;

public class BackupSession : IDisposable
{
	/// <summary>
	/// Instance ID returned by the hub. Every request passes it, and it is replaced when feature
	/// installation finishes.
	/// </summary>
	private int internalPlanID;
	/// <summary>
	/// Volume list stored by LoadItems after its first successful reply. Once set, it is returned
	/// without asking the hub again.
	/// </summary>
	private List<BackupSubjectItem> controlBackupService;
	private EventHandler<MessageEventArgs> resultReady;
	public event EventHandler<MessageEventArgs> ResultReady
	{
		add { resultReady += value; }
		remove { resultReady -= value; }
	}

    /// <summary>
    /// Serializes LoadItems so concurrent callers wait for one request, and the later caller gets
    /// the stored list.
    /// </summary>
    private readonly object lockCancelObject = new object();

	public delegate List<BackupSubjectItem> ListLoader(List<BackupSubjectBase> backupSubjects, ICancelable cancelable);

	public BackupSession()
	{
		internalPlanID = ServiceEventHub.CreateWindowsServerInstance();

		ServiceEventHub.MessageReceived += OnPlanStatus;
		ServiceEventHub.BackupFeatureInstallationFinished += OnCloseProgram;
	}

	void OnCloseProgram(object sender, EventArgs e)
	{
		// Replaces the instance ID so later requests go to a fresh instance once feature
		// installation has finished.
		internalPlanID = ServiceEventHub.CreateWindowsServerInstance();
	}

	void OnPlanStatus(object sender, MessageEventArgs e)
	{
		// Forwards hub messages to this session's subscribers. Nothing happens when none are
		// attached.
		if (resultReady != null)
		{
			resultReady(sender, e);
		}
	}

	public void StartBackup(BackupSubjectBase[] backupSubjects)
	{
		// Sends the estimate-size request for the given subjects. No reply is awaited here.
		ServiceEventHub.GetEstimatedBackupSize(internalPlanID, backupSubjects);
	}

	public void Activate()
	{
		ServiceEventHub.RunBackupFeatureInstallation(internalPlanID);
	}

	public void Deactivate()
	{
		ServiceEventHub.CheckForBackupFeature(internalPlanID);
	}

	public List<BackupSubjectItem> LoadItems(List<BackupSubjectBase> backupSubjects, ICancelable cancelable)
	{
        lock (lockCancelObject)
        {
            if (controlBackupService != null)
            {
                return controlBackupService;
            }

			object syncLock = new object();
			lock (syncLock)
			{


				// Cancellation pulses the same monitor so Wait returns early. The Cancelled check
				// after Wait tells the two kinds of wake-up apart.
				if (cancelable != null)
					cancelable.WasCancelled += (o, e) =>
					{
						lock (syncLock)
							Monitor.Pulse(syncLock);
					};


				ItemListEventArgs result = null;
				// The handler is attached before the request is sent, and a reply can only pulse
				// after Wait releases the lock.
				ServiceEventHub.ValidVolumesReceived += (o, e) =>
					{
						result = e;
						lock (syncLock)
							Monitor.Pulse(syncLock);
					};

				ServiceEventHub.GetVolumesValidForBackupSubjects(internalPlanID, backupSubjects.ToArray());

				// Wait releases syncLock and blocks until the reply handler or the cancel handler
				// pulses. There is no timeout.
				Monitor.Wait(syncLock);

				if (cancelable != null && cancelable.Cancelled)
					throw new OperationCanceledException();


			// A non-empty message in the reply means failure and is raised as an exception.
			// Nothing is stored in that case, so a later call sends the request again.
			if (!result.IsMessageEmpty)
			{
				throw new Exception(result.Message);
			}

			controlBackupService = result.Items;

			return controlBackupService;
	}
        }
	}

	public long CalculateSize(List<BackupSubjectBase> backupSubjects, ICancelable cancelable)
	{
		// Same request-and-wait pattern as LoadItems, but without storing the result and without
		// the session-wide lock.
		object syncLock = new object();
		lock (syncLock)
		{


			if (cancelable != null)
				cancelable.WasCancelled += (o, e) =>
				{
					lock (syncLock)
						Monitor.Pulse(syncLock);
				};

		ErrorEventArgs2 result = null;
		ServiceEventHub.EstimatedSizeReceived += (o, e) =>
			{
				result = e;
				lock (syncLock)
					Monitor.Pulse(syncLock);
			};

		ServiceEventHub.GetEstimatedBackupSize(internalPlanID, backupSubjects.ToArray());

			Monitor.Wait(syncLock);

			if (cancelable != null && cancelable.Cancelled)
				throw new OperationCanceledException();


		if (!result.IsMessageEmpty)
			throw new Exception(result.Message);

		return result.PlanId;
	}
	}

	/// <summary>
	/// Detaches the two handlers attached in the constructor, then asks the hub to destroy the
	/// instance.
	/// </summary>
	public void Dispose()
	{
		ServiceEventHub.MessageReceived -= OnPlanStatus;
		ServiceEventHub.BackupFeatureInstallationFinished -= OnCloseProgram;
		ServiceEventHub.DestroyWindowsServerInstance(internalPlanID);
	}

	private static bool DriveTypeIsFixed(System.IO.DriveInfo driveInfo)
	{
		return driveInfo.DriveType == System.IO.DriveType.Fixed;
	}

	/// <summary>
	/// Returns the free bytes on the fixed drive whose name matches driveName, ignoring case; for
	/// example "c:\" matches a drive named "C:\". A null or empty name, or no match among fixed
	/// drives, logs a warning and returns defaultValue.
	/// </summary>
	public static long GetFreeSpace(string driveName, long defaultValue)
	{
		if (!string.IsNullOrEmpty(driveName))
		{
			List<System.IO.DriveInfo> drives = new List<System.IO.DriveInfo>(System.IO.DriveInfo.GetDrives());
			var fixedDrives = drives.FindAll(DriveTypeIsFixed);
			foreach (var drive in fixedDrives)
			{
				if (String.Compare(drive.Name, driveName, StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					return drive.TotalFreeSpace;
				}
			}
		}
		Log2.WarnFormat5(AppStrings.StringTable.cS(), driveName);
		return defaultValue;
	}
}
