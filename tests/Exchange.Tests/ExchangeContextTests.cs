using System;
using System.IO;
using System.Linq;
using TorbeRo.Backup.Exchange;
using TorbeRo.Backup.Exchange.Exceptions;
using Xunit;

// Runs 011 against the stand-in PowerShell and Exchange of stubs/PowerShell, whose data is the
// ExchangeData.xml shipped beside it.
public class ExchangeContextTests
{
	[Fact]
	public void LocalContextListsDatabasesWithPathsAndReadsServerVersion()
	{
		var context = ExchangeContext.Create(new SnapInConfigurationProvider());

		var databases = context.GetAllItems(null)
			.Select(d => d.Name + "|" + d.Context + "|" + d.SecondValue).ToArray();
		var version = context.GetServerVersion(null);

		Assert.Equal(new[]
		{
			@"DB01|D:\Exchange\DB01\DB01.edb|D:\Exchange\DB01\Logs",
			@"DB02|E:\Exchange\DB02\DB02.edb|E:\Exchange\DB02\Logs",
			@"PF01|D:\Exchange\PF01\PF01.edb|D:\Exchange\PF01\Logs",
		}, databases);
		Assert.Equal(new Version(14, 3, 123, 4), version.ServerVersion);
		Assert.Equal(ExchangeServers.Exchange2010, version.ServerType);
	}

	[Fact]
	public void MissingExchangeGivesExchangeNotFound()
	{
		// The data file is pointed at a path that does not exist. It is reset in finally so other
		// tests read the shipped data again.
		Environment.SetEnvironmentVariable("TORBERO_EXCHANGE_DATA", Path.Combine(Path.GetTempPath(), "no-such-exchange.xml"));
		try
		{
			var context = ExchangeContext.Create(new SnapInConfigurationProvider());

			Assert.Throws<ExchangeNotFoundException>(() => context.GetAllItems(null));
		}
		finally
		{
			Environment.SetEnvironmentVariable("TORBERO_EXCHANGE_DATA", null);
		}
	}
}
