/*
 * Computes the estimated backup size of the given subjects in the background. It returns the size
 * to the client through its callback, together with any error message.
 */
using System;
using System.Collections.Generic;
using TorbeRo.Backup.Engine.Status.Monitoring;
using System.ServiceModel;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.WindowsServer.BackupSubjects;

class EstimateSizeTask : AsyncOperationBase<long>
{
	WindowsServerInstance module;
	BackupSubjectBase[] backupSubjects;

	public EstimateSizeTask(WindowsServerInstance module, BackupSubjectBase[] backupSubjects)
	{
		this.module = module;
		this.backupSubjects = backupSubjects;
	}

	protected override long RunOperation()
	{
		LogFacade.LogInfo(LocalizedStrings.PlanServerProxyPresentBackupSubjectWrapperInvoked);
		// A null subject array makes the List constructor throw, and that exception reaches
		// OnCompleted.
		long result = module.GetEstimatedBackupSize(new List<BackupSubjectBase>(backupSubjects));
		LogFacade.LogInfo(LocalizedStrings.PlanServerProxyPresentBackupSubjectWrapperWorkFinished);
		return result;
	}

	protected override void OnCompleted(long result, Exception exception)
	{
		string error = null;
		if (exception != null)
			error = exception.Message;
		// On failure result is the default 0, so the client receives 0 together with the message.
		callback.GetEstimatedBackupSizeFinished(result, error);
	}
}
