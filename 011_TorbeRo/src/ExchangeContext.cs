using System;
using System.Collections.Generic;
using System.Management.Automation;
using TorbeRo.Backup.Exchange;
using TorbeRo.Backup.Exchange.Properties;
using StringData;

/// <summary>
/// Root entity of powershell cmdlet class hierarchy.
/// </summary>
public abstract class ExchangeContext
{
	/// <summary>
	/// All caches below are filled lazily under syncLock and cleared together by Reset.
	/// </summary>
	protected ConnectionBase connection;
	protected Dictionary<string, NamedExchangeObject> objectCache;
	protected Dictionary<string, ExchangeItem> entryCache;
	protected Dictionary<string, ExchangeSummary> summaryCache;
	protected Dictionary<string, RangedEntry> itemCache;
	protected ServerVersionInfo serverVersion;
	/// <summary>
	/// Null means no explicit choice, letting ServerType be derived from the server.
	/// </summary>
	private ExchangeServers? _exchangeVersion;

	public abstract NamedExchangeObject CreateObject(ExchangeContext context, PSObject psObject);
	public abstract ExchangeSummary CreateSummary(ExchangeContext context, PSObject psObject);
	public abstract RangedEntry CreateItem(ExchangeContext context, PSObject psObject);

	protected object syncLock = new object();

	/// <summary>
	/// Constructs an instance of <see cref="ExchangeContext"/>.
	/// </summary>
	/// <param name="connection">Mediator <see cref="ConnectionBase"/> instance.</param>
	protected ExchangeContext(ConnectionBase connection)
	{
		this.connection = connection;
	}

	/// <summary>
	/// Gets an instance of Exchange context.
	/// </summary>
	/// <param name="connection">Mediator <see cref="ConnectionBase"/> instance.</param>
	/// <returns><see cref="ExchangeContext"/></returns>
	public static ExchangeContext Create(ConnectionBase connection)
	{
		// Snap-in connections get version-specific object types; any other connection, including
		// remote sessions, gets the plain readers.
		if (connection is SnapInConfigurationProvider)
		{
			return new VersionedExchangeContext(connection);
		}

		return new PlainExchangeContext(connection);
	}

	/// <summary>
	/// Gets a selected Exchange server.
	/// </summary>
	public ExchangeServers? ExchangeVersion
	{
		get { return _exchangeVersion; }
	}

	/// <summary>
	/// Sets a Exchange server for working with cmdlets sets.
	/// </summary>
	/// <param name="server"></param>
	public void SetExchangeVersion(ExchangeServers? server)
	{
		// Passing null clears the choice silently; only a set value is logged.
		_exchangeVersion = server;

		if (_exchangeVersion.HasValue)
		{
			ExchangeLog.LogInfo(StringTable.LoadText06() + _exchangeVersion);
		}
	}

	/// <summary>
	/// Removes all results of calling PowerShell cmdlets.
	/// </summary>
	public void Reset()
	{
		// Clearing under the same lock as the getters prevents a reader from returning a
		// half-filled cache.
		lock (syncLock)
		{
			serverVersion = null;
			objectCache = null;
			summaryCache = null;
			entryCache = null;
			itemCache = null;
		}
	}

	/// <summary>
	/// Gets all named objects.
	/// </summary>
	/// <returns>A dictionary of objects by name.</returns>
	public Dictionary<string, NamedExchangeObject> GetObjects(QueryOptions options)
	{
		lock (syncLock)
		{
			// Once built, the same dictionary instance is returned to every caller until Reset, so
			// callers must not modify it.
			if (objectCache != null) return objectCache;

			var objects = new Dictionary<string, NamedExchangeObject>();
			// The cache is assigned only after the loop completes, so a failure leaves it null and
			// the next call retries.
			foreach (PSObject psObject in connection.GetShellObjectValue(StringTable.LoadText07(), options))
			{
				// Creation runs inside syncLock; VersionedExchangeContext calls GetServerVersion
				// here, which re-enters the same lock on this thread.
				var namedObject = CreateObject(this, psObject);
				// Dictionary.Add throws on a duplicate name, aborting the whole load.
				objects.Add(namedObject.Name, namedObject);
			}

			objectCache = objects;

			return objectCache;
		}
	}

	/// <summary>
	/// Gets all summaries.
	/// </summary>
	/// <returns>A dictionary of summaries by name.</returns>
	public Dictionary<string, ExchangeSummary> GetSummaries(QueryOptions options)
	{
		lock (syncLock)
		{
			if (summaryCache != null) return summaryCache;

			var summaries = new Dictionary<string, ExchangeSummary>();
			foreach (PSObject psObject in connection.GetShellObjectValue(StringTable.LoadText08(), options))
			{
				var summary = CreateSummary(this, psObject);
				summaries.Add(summary.Name, summary);
			}

			summaryCache = summaries;

			return summaryCache;
		}
	}

	/// <summary>
	/// Gets all entries.
	/// </summary>
	/// <returns>A dictionary of entries by name.</returns>
	public Dictionary<string, ExchangeItem> GetEntries(QueryOptions options)
	{
		lock (syncLock)
		{
			if (entryCache != null) return entryCache;

			var entries = new Dictionary<string, ExchangeItem>();
			foreach (PSObject psObject in connection.GetShellObjectValue(StringTable.LoadText09(), options))
			{
				var entry = new ExchangeItem(this, psObject);
				entries.Add(entry.Context, entry);
			}

			entryCache = entries;

			return entryCache;
		}
	}

	/// <summary>
	/// Gets all items.
	/// </summary>
	/// <returns>A dictionary of items by name.</returns>
	public Dictionary<string, RangedEntry> GetItems(QueryOptions options)
	{
		lock (syncLock)
		{
			if (itemCache != null) return itemCache;

			var items = new Dictionary<string, RangedEntry>();
			foreach (PSObject psObject in connection.GetShellObjectValue(StringTable.LoadText10(), options))
			{
				var item = CreateItem(this, psObject);
				items.Add(item.Name, item);
			}

			itemCache = items;

			return itemCache;
		}
	}

	/// <summary>
	/// Gets all summaries and items together.
	/// </summary>
	/// <returns>A list of entries.</returns>
	public List<ExchangeEntry> GetAllItems(QueryOptions options)
	{
		// Not under the lock as a whole, so a Reset between the two calls can mix results from two
		// loads.
		var entries = new List<ExchangeEntry>();

		foreach (var summary in GetSummaries(options).Values)
		{
			entries.Add(summary);
		}

		foreach (var item in GetItems(options).Values)
		{
			entries.Add(item);
		}

		return entries;
	}

	/// <summary>
	/// Gets a Exchange server version.
	/// </summary>
	/// <returns>A Exchange server version object.</returns>
	public ServerVersionInfo GetServerVersion(QueryOptions options)
	{
		lock (syncLock)
		{
			if (serverVersion == null)
			{
				// Only the first returned object is kept; if nothing is returned, null is cached
				// as null and the query runs again next time.
				foreach (PSObject psObject in connection.GetShellObjectValue(StringTable.LoadText11(), options))
				{
					serverVersion = new ServerVersionInfo(this, psObject);
					break;
				}
			}

			return serverVersion;
		}
	}

	// The names the console's Exchange database step calls.
	public void SetExchangeMajorVersion(ExchangeServers? server) => SetExchangeVersion(server);
	public ServerVersionInfo GetServerInfo() => GetServerVersion(new QueryOptions());
	public List<ExchangeEntry> GetDatabases(QueryOptions options) => GetAllItems(options);
}

/// <summary>
/// Context which reads values directly from returned objects.
/// </summary>
public class PlainExchangeContext : ExchangeContext
{
	public PlainExchangeContext(ConnectionBase connection) : base(connection)
	{
		// Repeats the base constructor assignment; the field already holds this value.
		this.connection = connection;
	}

	public override NamedExchangeObject CreateObject(ExchangeContext context, PSObject psObject)
	{
		return new PlainNamedObject(context, psObject);
	}

	public override ExchangeSummary CreateSummary(ExchangeContext context, PSObject psObject)
	{
		return new PlainSummary(context, psObject);
	}

	public override RangedEntry CreateItem(ExchangeContext context, PSObject psObject)
	{
		return new PlainRangedEntry(context, psObject);
	}
}

/// <summary>
/// Context which creates objects by the Exchange server version.
/// </summary>
public class VersionedExchangeContext : ExchangeContext
{
	public VersionedExchangeContext(ConnectionBase connection) : base(connection)
	{
		this.connection = connection;
	}

	public override NamedExchangeObject CreateObject(ExchangeContext context, PSObject psObject)
	{
		// Each call re-queries the cached version and its ServerType; Unknown falls through to
		// NotSupportedException.
		if (context.GetServerVersion(null).ServerType == ExchangeServers.Exchange2010)
		{
			return new Exchange2010KeyedObject(context, psObject);
		}

		if (context.GetServerVersion(null).ServerType == ExchangeServers.Exchange2013)
		{
			return new Exchange2013KeyedObject(context, psObject);
		}

		throw new NotSupportedException(Resources.strExchangeNotSupported);
	}

	public override ExchangeSummary CreateSummary(ExchangeContext context, PSObject psObject)
	{
		if (context.GetServerVersion(null).ServerType == ExchangeServers.Exchange2010)
		{
			return new Exchange2010Summary(context, psObject);
		}

		if (context.GetServerVersion(null).ServerType == ExchangeServers.Exchange2013)
		{
			return new Exchange2013Summary(context, psObject);
		}

		throw new NotSupportedException(Resources.strExchangeNotSupported);
	}

	public override RangedEntry CreateItem(ExchangeContext context, PSObject psObject)
	{
		if (context.GetServerVersion(null).ServerType == ExchangeServers.Exchange2010)
		{
			return new Exchange2010RangedEntry(context, psObject);
		}

		if (context.GetServerVersion(null).ServerType == ExchangeServers.Exchange2013)
		{
			return new Exchange2013RangedEntry(context, psObject);
		}

		throw new NotSupportedException(Resources.strExchangeNotSupported);
	}
}
