/*
 * Defines pre- and post-backup command actions that start an external process, write queued
 * standard-input lines to it, log its output and record success or failure. Callers set
 * CommandLine and Arguments, or FullCommandLine, which splits one string into both. They then call
 * Run and read Failed and ErrorMessage, and reading Failed before any run throws. While RunInt is
 * active the process field is set, and IsRunning and Cancel use it to kill the process tree. The
 * Pre and Post subclasses supply the display name used in log messages and their own flag, and
 * their Clone copies command, arguments, enabled state, timeout and that flag.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

using TorbeRo.Base;

namespace TorbeRo.Backup.Engine.Plan
{
	#region Backup Action Section

	/// <summary>Default Backup action (Pre, Post)</summary>
	[Serializable]
	[Obfuscation]
	public abstract class BackupAction
	{
		/// <summary>Action enabled</summary>
		public bool Enabled { get; set; }

		/// <summary>Executable file full path</summary>
		public string CommandLine { get; set; }

		/// <summary>Command line arguments</summary>
		public string Arguments { get; set; }

		/// <summary>Command line std input</summary>
		[XmlIgnore]
		public List<string> StandardInput { get; private set; }

		/// <summary>Command line timeout in seconds</summary>
		public int Timeout { get; set; }

		public BackupAction()
		{
			StandardInput = new List<string>();
			// 86400 seconds is 24 hours.
			Timeout = 86400;
		}

		/// <summary>
		/// Exit code 0 counts as success; any other code marks the action failed.
		/// </summary>
		private int SuccessfulRetCode { get { return 0; } }

		/// <summary>Gets backup action type name, used in message composing</summary>
		protected abstract String GetBackupActionTypeDisplayName();

		/// <summary>
		/// Non-null only while RunInt is executing; the finally block there resets it.
		/// </summary>
		private Process process = null;

		private void RunInt()
		{
			Log2.WarnFormat2( "Running {0}-action command: \"{1} {2}\", timeout: {3}", new object[] { GetBackupActionTypeDisplayName(), CommandLine, Arguments, Timeout } );

			try
			{
				this.process = new Process();

				// The using block disposes the Process when it ends; the field is cleared
				// separately in finally.
				using(Process p = this.process)
				{
					process.EnableRaisingEvents = true;

					ProcessStartInfo startInfo = new ProcessStartInfo();

					startInfo.FileName = CommandLine;
					startInfo.UseShellExecute = false;
					startInfo.Arguments = Arguments;
					startInfo.RedirectStandardError = true;
					startInfo.RedirectStandardOutput = true;

					// Holds stdout lines, created with capacity 20, to replay as errors if the
					// exit code signals failure; stderr lines are only logged.
					var outputData = new RingBuffer<string>(20);

					process.OutputDataReceived += ( o, e ) =>
						{
							if( !string.IsNullOrWhiteSpace( e.Data ) )
							{
								outputData.Add( e.Data );
								Log2.Info3( e.Data );
							}
						};

					process.ErrorDataReceived += ( sender, e ) =>
						{
							if( !string.IsNullOrWhiteSpace( e.Data ) )
								Log2.Error3( e.Data );
						};

					// Redirect stdin only when there is input to send; writing to StandardInput
					// without redirection throws.
					if( this.StandardInput.Count > 0 )
						startInfo.RedirectStandardInput = true;

					// The working directory becomes the executable's folder only when that folder
					// exists; otherwise the child inherits the current directory.
					string workingDir = PathHelper.Get_ParentFolder( CommandLine );
					if( !string.IsNullOrEmpty( workingDir ) && FileSystemHelper2.DirectoryExists( workingDir ) )
						startInfo.WorkingDirectory = PathHelper.Get_ParentFolder( CommandLine );

					process.StartInfo = startInfo;
					process.Start();
					// Asynchronous reading can begin only after Start; the handlers above then
					// receive lines on other threads.
					process.BeginOutputReadLine();
					process.BeginErrorReadLine();

					foreach( var item in this.StandardInput )
					{
						// Each input line is preceded by a one-second pause, so three lines delay
						// the timeout wait by at least three seconds.
						Thread.Sleep( 1000 );
						process.StandardInput.WriteLine( item );
						process.StandardInput.Flush();
					}
					
					// For example, 86400 seconds becomes 86,400,000 ms. A Timeout above 2,147,483
					// overflows, throws OverflowException and is caught below as a failure.
					int timeoutMSec = checked( Timeout * 1000 );
					bool exited = process.WaitForExit( timeoutMSec );

					if( !exited )
					{
						try
						{
							// A kill failure is logged and rethrown; otherwise a TimeoutException
							// follows. Either way the outer catch sets Failed and ErrorMessage.
							ProcessHelper.KillProcessTree( process.Id );
						}
						catch
						{
							Log2.InfoFormat3( "Failed to kill process name={0}, pid={1}", process.ProcessName, process.Id );
							throw;
						}

						throw new TimeoutException();
					}

					if( process.ExitCode == SuccessfulRetCode )
					{
						Log2.InfoFormat4( "{0}-action execution completed successfully", GetBackupActionTypeDisplayName() );
						Failed = false;
					}
					else
					{
						// Buffered stdout is replayed only when the engine logs above Min.
						if( EngineSettings.Instance.LoggingLevel > LoggingLevel.Min )
						{
							foreach( var s in outputData.GetItems() )
								Log2.Error3( s );
						}

						string message = string.Format( "{0}-Action execution failed with exit code: {1}", GetBackupActionTypeDisplayName(), process.ExitCode );
						Log2.Error3( message );

						Failed = true;
						ErrorMessage = message;
					}
				}
			}
			catch( Exception ex )
			{
				// Any exception, including a timeout, becomes a failed run carrying the
				// exception's message.
				Log2.Error2( "Error on running backup action", ex );
				Failed = true;
				ErrorMessage = ex.Message;
			}
			finally
			{
				// Clears the field so IsRunning turns false and Cancel stops acting.
				this.process = null;
			}
		}

		/// <summary>
		/// Returns a two-element array holding the path and the arguments. Null or empty input
		/// gives two empty strings. Input "\"C:\\a b\\x.exe\" -q" gives "C:\\a b\\x.exe" and " -q",
		/// keeping the leading space. Input "x.exe -q -v" gives "x.exe" and "-q -v".
		/// </summary>
		public static string[] SplitApplicationPathAndArguments( string value )
		{
			var result = new string[ 2 ];
			result[ 0 ] = String.Empty;
			result[ 1 ] = String.Empty;

			if( String.IsNullOrEmpty( value ) )
				return result;

			if( value.StartsWith( "\"" ) )
			{
				// The search starts at index 1 to skip the opening quote, so a found index is
				// always greater than 0.
				var quote = value.IndexOf( '"', 1 );
				if( quote > 0 )
				{
					result[ 0 ] = value.Substring( 1, quote - 1 );
					result[ 1 ] = value.Substring( quote + 1 );
					return result;
				}
				else
				{
					// Without a closing quote, every quote is removed and the whole rest becomes
					// the path, with empty arguments.
					result[ 0 ] = value.Replace( "\"", String.Empty );
					return result;
				}
			}
			else
			{
				var space = value.IndexOf( ' ' );
				// A leading space gives index 0, so the entire value is taken as the path.
				if( space > 0 )
				{
					result[ 0 ] = value.Substring( 0, space );
					result[ 1 ] = value.Substring( space + 1 );
					return result;
				}
				else
				{
					result[ 0 ] = value;
					return result;
				}
			}
		}

		/// <summary>Result of running the command</summary>
		[XmlIgnore]
		public bool Failed
		{
			get
			{
				// Unset until a run assigns it, so reading this before Run throws.
				if( !m_failed.HasValue )
					throw new Exception( "Action has not been run yet" );

				return m_failed.Value;
			}

			private set{ m_failed = value; }
		}
		private bool? m_failed = null;

		/// <summary>Error message of the last run</summary>
		[XmlIgnore]
		public string ErrorMessage { get; protected set; }

		/// <summary>Full command line: application and its argumets</summary>
		[XmlIgnore]
		public string FullCommandLine
		{
			get
			{
				return string.Format( "{0} {1}", CommandLine, Arguments );
			}
			set
			{
				string[] appArgs = SplitApplicationPathAndArguments( value );
				CommandLine = appArgs[0];
				Arguments = appArgs[1];
			}
		}

		[XmlIgnore]
		public bool Executed { get; protected set; }

		/// <summary>Run action command, set Executed = true at the end</summary>
		public void Run()
		{
			try
			{
				RunInt();
			}
			finally
			{
				// Executed is set even if RunInt throws.
				this.Executed = true;
			}
		}

		public bool IsRunning { get { return ( this.process != null ); } }

		public void Cancel()
		{
			try
			{
				// Errors from killing are logged, not rethrown, so Cancel never fails to its
				// caller.
				if( IsRunning )
					ProcessHelper.KillProcessTree( this.process.Id );
			}
			catch( Exception ex )
			{
				Log2.Error2( "Error on killing backup action process", ex );
			}
		}
	}

	/// <summary>Backup actions: commands to be executed during BackupPlan before target copy to remote Cloud</summary>
	[Serializable]
	[Obfuscation]
	public class Actions
	{
		/// <summary>Pre action command</summary>
		public BackupActionPre Pre { get; set; }

		/// <summary>Post action command</summary>
		public BackupActionPost Post { get; set; }
	}

	/// <summary>Pre Backup action description</summary>
	[Serializable]
	[Obfuscation]
	public class BackupActionPre : BackupAction, ICloneable
	{
		/// <summary>
		/// A pre-action failure terminates the plan by default.
		/// </summary>
		public BackupActionPre() : base() { TerminateOnFailure = true; }

		/// <summary>Terminate Backup Plan execution if a pre-action fails</summary>
		public bool TerminateOnFailure { get; set; }

		protected override string GetBackupActionTypeDisplayName(){ return "Pre"; }

		public object Clone()
		{
			// The copy starts with no StandardInput lines and no run result.
			var result = new BackupActionPre();
			result.Arguments = this.Arguments;
			result.CommandLine = this.CommandLine;
			result.Enabled = this.Enabled;
			result.TerminateOnFailure = this.TerminateOnFailure;
			result.Timeout = this.Timeout;
			return result;
		}
	}

	/// <summary>Post Backup action description</summary>
	[Serializable]
	[Obfuscation]
	public class BackupActionPost : BackupAction, ICloneable
	{
		/// <summary>
		/// Post-actions run after a failed backup by default.
		/// </summary>
		public BackupActionPost() : base() { RunOnBackupFailure = true; }

		/// <summary>Run post action even if backup failed</summary>
		public bool RunOnBackupFailure { get; set; }

		protected override string GetBackupActionTypeDisplayName(){ return "Post"; }

		public object Clone()
		{
			var result = new BackupActionPost();
			result.Arguments = this.Arguments;
			result.CommandLine = this.CommandLine;
			result.Enabled = this.Enabled;
			result.RunOnBackupFailure = this.RunOnBackupFailure;
			result.Timeout = this.Timeout;
			return result;
		}

	}
	#endregion
}
