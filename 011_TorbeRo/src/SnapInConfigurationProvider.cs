using System.Management.Automation;
using System.Management.Automation.Runspaces;
using StringData;

/// <summary>
/// Provides runspace configuration with Exchange Powershell snapins.
/// </summary>
public class SnapInConfigurationProvider : ConfigurationProviderBase
{
	/// <summary>
	/// Loads the snapins in turn. First found will be used.
	/// </summary>
	/// <returns></returns>
	protected override RunspaceConfiguration CreateConfiguration()
	{
		var output = RunspaceConfiguration.Create();
		// Names are tried in order and the first that loads stops the loop.
		var snapInNames = new[] { StringTable.LoadText12(), StringTable.LoadText13() };

		var success = false;

		foreach (var name in snapInNames)
		{
			try
			{
				ExchangeLog.LogInfo(StringTable.LoadText14() + name);

				PSSnapInException error;
				// A non-null error is logged but still counts as success; only PSArgumentException
				// moves on to the next name.
				output.AddPSSnapIn(name, out error);
				if (error != null)
				{
					ExchangeLog.LogWarning(error.Message, error);
				}

				success = true;
			}

			catch (PSArgumentException ex)
			{
				ExchangeLog.LogInfo(ex.Message);
				ExchangeLog.LogDebug(ex.Message, ex);
			}

			if (success)
			{
				break;
			}
		}

		// Thrown only when every name failed to load.
		if(!success)
		{
			throw new TorbeRo.Backup.Exchange.Exceptions.ExchangeNotFoundException();
		}

		return output;
	}
}
