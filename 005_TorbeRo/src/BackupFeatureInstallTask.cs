/*
 * Installs the backup feature on a server instance in the background. It then tells the client
 * that installation has ended, passing the exception message on failure or null on success.
 */
using System;
using TorbeRo.Backup.Engine.Status.Monitoring;
using System.ServiceModel;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.WindowsServer.BackupSubjects;

class BackupFeatureInstallTask : AsyncOperationBase<object>
{
	WindowsServerInstance module;

	public BackupFeatureInstallTask(WindowsServerInstance module)
	{
		this.module = module;
	}

	protected override object RunOperation()
	{
		LogFacade.LogInfo(LocalizedStrings.PlanServerProxyInstallBackupFeatureWrapperWorkStarted);
		module.StartInstall(null);
		LogFacade.LogInfo(LocalizedStrings.PlanServerProxyInstallBackupFeatureWrapperWorkFinished);
		// There is no result to return; the client learns of completion only through the callback
		// in OnCompleted.
		return null;
	}

	protected override void OnCompleted(object result, Exception exception)
	{
		string error = null;
		if (exception != null)
			error = exception.Message;
		callback.BackupFeatureInstallationFinished(error);
	}

	protected override string OperationName
	{
		get
		{
			return LocalizedStrings.PlanServerProxyInstallBackupFeatureWrapperOperationName;
		}
	}
}
