// Stand-in for System.Management.Automation.Runspaces.Runspace and Pipeline (PowerShell is not
// available under Mono). A local runspace runs commands against the stand-in Exchange of its
// configuration; a remote one connects to the stand-in Exchange on this machine only and returns
// its objects as remoting does: nested objects arrive as their text.
using System.Collections.ObjectModel;
using System.Net;

namespace System.Management.Automation.Runspaces
{
	public class Runspace : IDisposable
	{
		private readonly RunspaceConfiguration _configuration;
		private readonly WSManConnectionInfo _connectionInfo;
		private StandInExchange _exchange;

		internal Runspace(RunspaceConfiguration configuration, WSManConnectionInfo connectionInfo)
		{
			_configuration = configuration;
			_connectionInfo = connectionInfo;
		}

		public void Open()
		{
			if (_configuration != null)
			{
				_exchange = _configuration.HasSnapIns ? _configuration.Exchange : null;
				return;
			}

			var host = _connectionInfo.ConnectionUri.Host;
			IPAddress address;
			var local = string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase)
				|| (IPAddress.TryParse(host.Trim('[', ']'), out address) && IPAddress.IsLoopback(address));
			_exchange = local ? StandInExchange.Load() : null;
			if (_exchange == null)
			{
				throw new InvalidOperationException(string.Format("Connecting to remote server {0} failed: no Exchange answers there.", host));
			}
		}

		public Pipeline CreatePipeline(string command)
		{
			return new Pipeline(this, command);
		}

		internal Collection<PSObject> Run(string command)
		{
			if (_exchange == null)
			{
				throw new InvalidOperationException(string.Format("The term '{0}' is not recognized as the name of a cmdlet.", command));
			}

			return _exchange.Run(command, _connectionInfo != null);
		}

		public void Dispose()
		{
			_exchange = null;
		}
	}

	public class Pipeline : IDisposable
	{
		private readonly Runspace _runspace;
		private readonly string _command;

		internal Pipeline(Runspace runspace, string command)
		{
			_runspace = runspace;
			_command = command;
		}

		public Collection<PSObject> Invoke()
		{
			return _runspace.Run(_command);
		}

		public void Dispose()
		{
		}
	}
}
