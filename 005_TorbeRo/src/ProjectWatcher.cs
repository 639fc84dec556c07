/*
 * Watches one folder for plan project files and raises PlanChanged with the plan id taken from
 * each changed file's name. A pool over the folder, filtered by a mask built from the project file
 * extension, delivers every kind of change to OnFileObserved. That handler forwards the event with
 * the normalized folder path.
 */
using System;
using TorbeRo.Base;
using System.IO;
using TorbeRo.Backup.Engine;

internal class ProjectWatcher
{
	readonly SingleLaunchingThreadPool _pool;

	public ProjectWatcher(string folder)
	{
		// Lower-cased where the file system ignores case, so that events carry the same folder
		// string whatever case the caller passed.
		FolderPath = PathHelper.ToFileSystemCase(folder);
		LogFacade.LogDebugFormat(LocalizedStrings.ProjectWatcherCreated, FolderPath);

		_pool = new SingleLaunchingThreadPool(FolderPath, string.Format(LocalizedStrings.FileMask, EngineSettings.ProjectFileExtension), SingleLaunchingThreadPool.ChangeKinds.All);
		_pool.Callback += OnFileObserved;
	}

	private void OnFileObserved(object sender, FileSystemEventArgs e)
	{
		try
		{
			// The id is the file name up to its first dot, as in <guid>.ext. A name with no dot or
			// a non-Guid prefix throws; the catch below logs it and the event is dropped, as are
			// exceptions from handlers.
			Guid planId = new Guid(e.Name.Substring(0, e.Name.IndexOf('.')));

			if (PlanChanged != null)
			{
				PlanChanged(this, new PlanChangedEventArgs(planId, e.FullPath, FolderPath, e.ChangeType));
			}
		}
		catch (Exception exception)
		{
			LogFacade.LogError(LocalizedStrings.FolderMonitor_OnFileObserved, exception);
		}
	}

	public string FolderPath { get; private set; }

	public FileSystemWatcher PrimaryWatcher { get; set; }

	public FileSystemWatcher SecondaryWatcher { get; set; }

	public event EventHandler<PlanChangedEventArgs> PlanChanged;

	public void AddPlanChanged(EventHandler<PlanChangedEventArgs> handler) { PlanChanged += handler; }
}
