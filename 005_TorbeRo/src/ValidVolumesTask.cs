/*
 * Finds, in the background, which volumes suit the given backup subjects. It converts them to the
 * item type sent to clients and reports the list, with any error message, through the client's
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorbeRo.Backup.Engine.Status.Monitoring;
using System.ServiceModel;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.WindowsServer.BackupSubjects;
using PVolume = BackupSubjectItem;

class ValidVolumesTask : AsyncOperationBase<List<IVolume>>
{
	readonly WindowsServerInstance module;
	readonly BackupSubjectBase[] backupSubjects;

	public ValidVolumesTask(WindowsServerInstance module, BackupSubjectBase[] backupSubjects)
	{
		this.module = module;
		this.backupSubjects = backupSubjects;
	}

	protected override List<IVolume> RunOperation()
	{
		LogFacade.LogInfo(LocalizedStrings.PlanServerProxyRefreshVolumeInformationWrapperInvoked);
		// A null result from the module makes the List constructor throw, and that exception
		// reaches OnCompleted.
		List<IVolume> ret = new List<IVolume>(module.GetVolumesValidForBackupSubjects(new List<BackupSubjectBase>(backupSubjects)));
		LogFacade.LogInfo(LocalizedStrings.PlanServerProxyRefreshVolumeInformationWrapperWorkFinished);
		return ret;
	}

	protected override void OnCompleted(List<IVolume> result, Exception exception)
	{
		List<PVolume> vols = new List<PVolume>();
		string error = null;
		// On failure the client gets an empty list, not null, together with the message. On
		// success each volume is converted in its original order.
		if (exception == null)
		{
			vols = new List<PVolume>(result.Count);
			vols.AddRange(result.Select(x => x.ToPVolume()));
		}
		else
			error = exception.Message;
		callback.GetVolumesValidForBackupSubjectsFinished(vols, error);
	}

	protected override string OperationName
	{
		get
		{
			return LocalizedStrings.PlanServerProxyRefreshVolumeInformationWrapperOperationName;
		}
	}
}
