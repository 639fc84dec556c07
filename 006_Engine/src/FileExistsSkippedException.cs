/*
 * Exception that carries the name of a file that already exists and will be skipped. Its message
 * is built from a resource format string filled in with that name.
 */
using System;
using TorbeRo.Backup.Engine.PlanHistory;
using TorbeRo.Backup.Engine.Properties;

public class FileExistsSkippedException : Exception
{
	private string fileName;

	public string GetFileName
	{
		get { return fileName; }
		private set { fileName = value; }
	}

	public FileExistsSkippedException(string fileName)
	{
		GetFileName = fileName;
	}

	public override string Message
	{
		get
		{
			return string.Format(Resources.errorMessageFileExistsAndWillBeSkipped, GetFileName);
		}
	}
}
