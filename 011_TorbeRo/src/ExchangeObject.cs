using System;
using System.Management.Automation;
using TorbeRo.Backup.Exchange;
using StringData;

/// <summary>
/// Exchange object.
/// </summary>
public abstract class ExchangeObject : PowerShellObject
{
	/// <summary>
	/// Set once by the constructor; derived classes hide Context with their own string key, so
	/// base.Context is the only way back to this field.
	/// </summary>
	private ExchangeContext _context;

	/// <summary>
	/// Initializes a new instance of the <see cref="ExchangeObject"/> class.
	/// </summary>
	/// <param name="context">Parent Exchange context.</param>
	/// <param name="psObject">Source instance.</param>
	protected ExchangeObject(ExchangeContext context, PSObject psObject) : base(psObject)
	{
		Context = context;
	}

	/// <summary>
	/// Gets a context.
	/// </summary>
	public ExchangeContext Context
	{
		get { return _context; }
		private set { _context = value; }
	}

	/// <summary>
	/// Gets an object value.
	/// </summary>
	/// <param name="containerName">A container name.</param>
	/// <param name="valueName">A value name.</param>
	/// <returns>An object value.</returns>
	public object GetMemberProperty(string containerName, string valueName)
	{
		// Reads one property of the value held in a PowerShell member, for members whose value is
		// an object rather than a plain string.
		return PropertyReader.GetMemberProperty(GetPsObject(), containerName, valueName);
	}
}

/// <summary>
/// Exchange object with a name and a display name.
/// </summary>
public abstract class NamedExchangeObject : ExchangeObject
{
	/// <summary>
	/// Gets a key of the related summary.
	/// </summary>
	public new abstract string Context { get; }

	/// <summary>
	/// Initializes a new instance of the <see cref="NamedExchangeObject"/> class.
	/// </summary>
	/// <param name="context">Parent Exchange context.</param>
	/// <param name="psObject">Source instance.</param>
	protected NamedExchangeObject(ExchangeContext context, PSObject psObject) : base(context, psObject)
	{
	}

	/// <summary>
	/// Gets a name.
	/// </summary>
	public string Name
	{
		// A direct cast, so a member value that is not a string throws InvalidCastException, and a
		// missing member throws on the null lookup.
		get { return (string)GetPsObject().Members[StringTable.LoadText00()].Value; }
	}

	/// <summary>
	/// Gets a display name.
	/// </summary>
	public string DisplayName
	{
		get { return (string)GetPsObject().Members[StringTable.LoadText01()].Value; }
	}

	/// <summary>
	/// Finds the related summary.
	/// </summary>
	/// <param name="options">Query options.</param>
	/// <returns>A related entry.</returns>
	public ExchangeEntry FindRelated(QueryOptions options)
	{
		// Looks the key up in the cached summaries; a key with no matching summary throws
		// KeyNotFoundException rather than returning null.
		return base.Context.GetSummaries(options)[Context];
	}

	/// <summary>
	/// Returns a string that represents the current object.
	/// </summary>
	/// <returns>
	/// A string that represents the current object.
	/// </returns>
	public override string ToString()
	{
		return DisplayName;
	}
}

/// <summary>
/// Named object which reads its key through a member property.
/// </summary>
public abstract class KeyedExchangeObject : NamedExchangeObject
{
	/// <summary>
	/// The key comes from a property nested inside a member value, so it needs the version-specific
	/// shape of the returned object.
	/// </summary>
	protected KeyedExchangeObject(ExchangeContext context, PSObject psObject) : base(context, psObject)
	{
	}

	/// <summary>
	/// Gets a key of the related summary.
	/// </summary>
	public override string Context
	{
		// Shares its member name with Name but reads a property of that member's value, so the two
		// can differ.
		get { return (string)GetMemberProperty(StringTable.LoadText02(), StringTable.LoadText00()); }
	}
}

/// <summary>
/// Exchange 2013 object.
/// </summary>
public class Exchange2013KeyedObject : KeyedExchangeObject
{
	/// <summary>
	/// Initializes a new instance of the <see cref="Exchange2013KeyedObject"/> class.
	/// </summary>
	/// <param name="context">Parent Exchange context.</param>
	/// <param name="psObject">Source instance.</param>
	public Exchange2013KeyedObject(ExchangeContext context, PSObject psObject) : base(context, psObject)
	{
	}
}

/// <summary>
/// Exchange 2010 object.
/// </summary>
public class Exchange2010KeyedObject : KeyedExchangeObject
{
	/// <summary>
	/// Initializes a new instance of the <see cref="Exchange2010KeyedObject"/> class.
	/// </summary>
	/// <param name="context">Parent Exchange context.</param>
	/// <param name="psObject">Source instance.</param>
	public Exchange2010KeyedObject(ExchangeContext context, PSObject psObject) : base(context, psObject)
	{
	}
}

/// <summary>
/// Exchange entry with a name.
/// </summary>
public abstract class ExchangeEntry : ExchangeObject
{
	/// <summary>
	/// Gets a first value.
	/// </summary>
	public new abstract string Context { get; }

	/// <summary>
	/// Gets a second value.
	/// </summary>
	public abstract string SecondValue { get; }

	/// <summary>
	/// Context and SecondValue are abstract here, so each subclass decides whether they come from
	/// plain members or from nested properties.
	/// </summary>
	protected ExchangeEntry(ExchangeContext context, PSObject psObject) : base(context, psObject)
	{
	}

	/// <summary>
	/// Gets a name.
	/// </summary>
	public string Name
	{
		get { return (string)GetPsObject().Members[StringTable.LoadText00()].Value; }
	}

	/// <summary>
	/// Returns a string that represents the current object.
	/// </summary>
	/// <returns>
	/// A string that represents the current object.
	/// </returns>
	public override string ToString()
	{
		return Name;
	}

	// The console's names for Name, Context and SecondValue.
	public string A() { return Name; }
	public string Hv() { return Context; }
	public string Hw() { return SecondValue; }
}

/// <summary>
/// Groups entries stored by GetItems so they can be told apart from summaries in GetAllItems.
/// </summary>
public abstract class RangedEntry : ExchangeEntry
{
	protected RangedEntry(ExchangeContext context, PSObject psObject) : base(context, psObject)
	{
	}
}

/// <summary>
/// Shared by the 2010 and 2013 entry classes, which differ only in type; both read the same nested
/// properties.
/// </summary>
public abstract class RangedEntryBase : RangedEntry
{
	protected RangedEntryBase(ExchangeContext context, PSObject psObject) : base(context, psObject)
	{
	}

	public override string Context
	{
		// Context and SecondValue read the same inner property from two different members.
		get { return (string)GetMemberProperty(StringTable.LoadText03(), StringTable.LoadText04()); }
	}

	public override string SecondValue
	{
		get { return (string)GetMemberProperty(StringTable.LoadText05(), StringTable.LoadText04()); }
	}
}

/// <summary>
/// Exchange 2013 entry.
/// </summary>
public class Exchange2013RangedEntry : RangedEntryBase
{
	/// <summary>
	/// Chosen by VersionedExchangeContext when ServerType is Exchange2013.
	/// </summary>
	public Exchange2013RangedEntry(ExchangeContext context, PSObject psObject) : base(context, psObject)
	{
	}
}

/// <summary>
/// Exchange 2010 entry.
/// </summary>
public class Exchange2010RangedEntry : RangedEntryBase
{
	/// <summary>
	/// Chosen by VersionedExchangeContext when ServerType is Exchange2010.
	/// </summary>
	public Exchange2010RangedEntry(ExchangeContext context, PSObject psObject) : base(context, psObject)
	{
	}
}

/// <summary>
/// Groups entries stored by GetSummaries, which NamedExchangeObject.FindRelated looks up by key.
/// </summary>
public abstract class ExchangeSummary : ExchangeEntry
{
	protected ExchangeSummary(ExchangeContext context, PSObject psObject) : base(context, psObject)
	{
	}
}

/// <summary>
/// Same member and property names as RangedEntryBase, so summaries and entries of one release
/// expose values in the same way.
/// </summary>
public abstract class SummaryBase : ExchangeSummary
{
	protected SummaryBase(ExchangeContext context, PSObject psObject) : base(context, psObject)
	{
	}

	public override string Context
	{
		get { return (string)GetMemberProperty(StringTable.LoadText03(), StringTable.LoadText04()); }
	}

	public override string SecondValue
	{
		get { return (string)GetMemberProperty(StringTable.LoadText05(), StringTable.LoadText04()); }
	}
}

/// <summary>
/// Exchange 2013 summary.
/// </summary>
public class Exchange2013Summary : SummaryBase
{
	public Exchange2013Summary(ExchangeContext context, PSObject psObject) : base(context, psObject)
	{
	}
}

/// <summary>
/// Exchange 2010 summary.
/// </summary>
public class Exchange2010Summary : SummaryBase
{
	public Exchange2010Summary(ExchangeContext context, PSObject psObject) : base(context, psObject)
	{
	}
}

/// <summary>
/// Entry which reads its values directly from members.
/// </summary>
public class PlainRangedEntry : RangedEntry
{
	/// <summary>
	/// Made by PlainExchangeContext, where members already hold the final strings and no nested
	/// property is read.
	/// </summary>
	public PlainRangedEntry(ExchangeContext context, PSObject psObject) : base(context, psObject)
	{
	}

	/// <summary>
	/// A direct member read, unlike RangedEntryBase which reads a property of the member value.
	/// </summary>
	public override string Context
	{
		get { return (string)GetPsObject().Members[StringTable.LoadText03()].Value; }
	}

	public override string SecondValue
	{
		get { return (string)GetPsObject().Members[StringTable.LoadText05()].Value; }
	}
}

/// <summary>
/// Summary which reads its values directly from members.
/// </summary>
public class PlainSummary : ExchangeSummary
{
	/// <summary>
	/// Made by PlainExchangeContext for summaries whose members hold strings directly.
	/// </summary>
	public PlainSummary(ExchangeContext context, PSObject psObject) : base(context, psObject)
	{
	}

	public override string Context
	{
		get { return (string)GetPsObject().Members[StringTable.LoadText03()].Value; }
	}

	public override string SecondValue
	{
		get { return (string)GetPsObject().Members[StringTable.LoadText05()].Value; }
	}
}

/// <summary>
/// Named object which reads its key directly from members.
/// </summary>
public class PlainNamedObject : NamedExchangeObject
{
	/// <summary>
	/// Made by PlainExchangeContext; the key is the member value itself instead of a property of
	/// it.
	/// </summary>
	public PlainNamedObject(ExchangeContext context, PSObject psObject) : base(context, psObject)
	{
	}

	public override string Context
	{
		get { return (string)GetPsObject().Members[StringTable.LoadText02()].Value; }
	}
}

/// <summary>
/// Exchange server version information.
/// </summary>
public class ServerVersionInfo : ExchangeObject
{
	/// <summary>
	/// Written on each read of ServerVersion; ServerType reuses it once set so it parses only once.
	/// </summary>
	private Version _serverVersion;
	/// <summary>
	/// Per-instance lock so concurrent readers do not interleave writes to _serverVersion.
	/// </summary>
	private object _versionLock = new object();

	/// <summary>
	/// Initializes a new instance of the <see cref="ServerVersionInfo"/> class.
	/// </summary>
	/// <param name="context">Parent Exchange context.</param>
	/// <param name="psObject">Source instance.</param>
	public ServerVersionInfo(ExchangeContext context, PSObject psObject) : base(context, psObject)
	{
	}

	/// <summary>
	/// Gets a name.
	/// </summary>
	public new string Context
	{
		get { return (string)GetPsObject().Members[StringTable.LoadText00()].Value; }
	}

	/// <summary>
	/// Gets a description.
	/// </summary>
	public string Description
	{
		get { return (string)GetPsObject().Members[StringTable.LoadText19()].Value; }
	}

	/// <summary>
	/// Gets a server version.
	/// </summary>
	public Version ServerVersion
	{
		// Recomputed and logged on every read; only ServerType skips it by checking _serverVersion
		// first.
		get
		{
			lock (_versionLock)
			{
				// ToString and the raw value are both kept because string values are parsed and
				// other values are read through reflection.
				var versionText = GetPsObject().Members[StringTable.LoadText20()].Value.ToString();
				var versionValue = GetPsObject().Members[StringTable.LoadText20()].Value;
				var versionType = versionValue.GetType();

				if (versionType == typeof(string))
				{
					// Expects at least two space-separated words with a dotted major.minor as the
					// second, e.g. "X 14.3 ..." gives major 14, minor 3; a shorter text throws.
					var parts = versionText.Split(' ');
					var major = Convert.ToInt32(parts[1].Split('.')[0]);
					var minor = Convert.ToInt32(parts[1].Split('.')[1]);

					var marker = StringTable.LoadText21();
					// When the marker is missing IndexOf returns -1, so the substring starts early
					// and the build parse below will likely fail.
					var markerIndex = versionText.IndexOf(marker, StringComparison.OrdinalIgnoreCase);
					// Takes everything after the marker, then cuts at the first ')', e.g.
					// "...marker123.4)" gives "123.4", so build parts 123 and 4.
					var build = versionText.Substring(markerIndex + marker.Length, versionText.Length - markerIndex - marker.Length);
					build = build.Substring(0, build.IndexOf(')'));

					var buildMajor = Convert.ToInt32(build.Split('.')[0]);
					var buildMinor = Convert.ToInt32(build.Split('.')[1]);
					_serverVersion = new Version(major, minor, buildMajor, buildMinor);
				}
				else
				{
					// Non-string values are read by four named integer properties through
					// reflection; a missing property throws NullReferenceException.
					_serverVersion = new Version(
						(int)versionType.GetProperty(StringTable.LoadText22()).GetValue(versionValue, null),
						(int)versionType.GetProperty(StringTable.LoadText23()).GetValue(versionValue, null),
						(int)versionType.GetProperty(StringTable.LoadText24()).GetValue(versionValue, null),
						(int)versionType.GetProperty(StringTable.LoadText25()).GetValue(versionValue, null));
				}

				ExchangeLog.LogInfoFormat(StringTable.LoadText26(), _serverVersion);
				return _serverVersion;
			}
		}
	}

	/// <summary>
	/// Gets a server type.
	/// </summary>
	public ExchangeServers ServerType
	{
		get
		{
			// An explicitly selected version always wins over the version reported by the server.
			var selectedVersion = base.Context.ExchangeVersion;
			if (selectedVersion.HasValue)
			{
				return base.Context.ExchangeVersion.Value;
			}

			// Reads ServerVersion only if no value is stored yet, avoiding a second parse and log
			// line.
			var version = _serverVersion ?? ServerVersion;

			// Major 14 maps to Exchange2010 and 15 to Exchange2013; any other major gives Unknown,
			// which VersionedExchangeContext rejects.
			if (version.Major == 14)
			{
				return ExchangeServers.Exchange2010;
			}

			if (version.Major == 15)
			{
				return ExchangeServers.Exchange2013;
			}

			return ExchangeServers.Unknown;
		}
	}

	/// <summary>
	/// Returns a string that represents the current object.
	/// </summary>
	/// <returns>
	/// A string that represents the current object.
	/// </returns>
	public override string ToString()
	{
		return Context;
	}

	public Version GetVersion() => ServerVersion;
}

/// <summary>
/// Exchange item with a name.
/// </summary>
public class ExchangeItem : ExchangeObject
{
	/// <summary>
	/// Initializes a new instance of the <see cref="ExchangeItem"/> class.
	/// </summary>
	/// <param name="context">Parent Exchange context.</param>
	/// <param name="psObject">Source instance.</param>
	public ExchangeItem(ExchangeContext context, PSObject psObject) : base(context, psObject)
	{
	}

	/// <summary>
	/// Gets a name.
	/// </summary>
	public new string Context
	{
		// Used as the dictionary key in GetEntries, so duplicate names there throw.
		get { return (string)GetPsObject().Members[StringTable.LoadText00()].Value; }
	}

	/// <summary>
	/// Returns a string that represents the current object.
	/// </summary>
	/// <returns>
	/// A string that represents the current object.
	/// </returns>
	public override string ToString()
	{
		return Context;
	}
}
