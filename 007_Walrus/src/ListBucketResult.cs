/*
 * Holds one page of a bucket listing parsed from XML: its scalar fields, its object rows and its
 * common prefixes. Parse walks the reader element by element, storing each recognised element's
 * text, handing object rows to ListingRow.Parse and prefix groups to ReadCommonPrefixes, and
 * builds the result when the closing root element is reached. No member changes the fields after
 * construction, and both lists are exposed as ReadOnlyList.
 */
using System.Collections.Generic;
using System.Xml;
using TorbeRo.Base.Collections;
using TorbeRo.Base.Exceptions;
using StringTables;
using Language = TorbeRo.WalrusClient.Properties.Resources;

public class ListBucketResult
{
	private readonly string name;
	private readonly string prefix;
	private readonly int maxKeys;
	private readonly bool isTruncated;
	private readonly string encoding;
	private string marker;
	private string nextMarker;
	private string delimiter;
	private string state;

	private readonly ReadOnlyList<ListingRow> contents;
	private readonly ReadOnlyList<string> commonPrefixes;

	public ListBucketResult(string Name, string Prefix, string Marker, string NextMarker, string Delimiter, string State,
		int MaxKeys, bool IsTruncated, string Encoding, IEnumerable<ListingRow> Contents, IEnumerable<string> CommonPrefixes)
	{
		name = Name;
		prefix = Prefix;
		marker = Marker;
		nextMarker = NextMarker;
		delimiter = Delimiter;
		state = State;
		maxKeys = MaxKeys;
		isTruncated = IsTruncated;
		encoding = Encoding;

		contents = new ReadOnlyList<ListingRow>(Contents);
		commonPrefixes = new ReadOnlyList<string>(CommonPrefixes);
	}

	public string Name
	{
		get { return name; }
	}

	public string Prefix
	{
		get { return prefix; }
	}

	public string Marker
	{
		get { return marker; }
	}

	public string Delimiter
	{
		get { return delimiter; }
	}

	public string NextMarker
	{
		get { return nextMarker; }
	}

	public string EncodingType
	{
		get { return state; }
	}

	public int MaxKeys
	{
		get { return maxKeys; }
	}

	public bool IsTruncated
	{
		get { return isTruncated; }
	}

	public string Separator
	{
		get { return encoding; }
	}

	public ReadOnlyList<ListingRow> Contents
	{
		get { return contents; }
	}

	public ReadOnlyList<string> CommonPrefixes
	{
		get { return commonPrefixes; }
	}

	public static ListBucketResult Parse(XmlReader reader)
	{
		string name = null;
		string prefix = null;
		string nextMarker = null;
		string marker = null;
		string delimiters = null;
		string state = null;
		// Stays int.MinValue when no element matches Text287, so an absent value can be told apart
		// from zero.
		int maxKeys = int.MinValue;
		bool istruncated = false;
		string encoding = null;
		List<ListingRow> contents = new List<ListingRow>();
		List<string> commonPrefixes = new List<string>();

		while (reader.Read())
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				if (reader.Name == StringTable.Text281())
				{
					// ReadString consumes the element's text and leaves the reader on its end tag,
					// so the next Read moves past it.
					name = reader.ReadString();
				}
				else if (reader.Name == StringTable.Text282())
				{
					prefix = reader.ReadString();
				}
				else if (reader.Name == StringTable.Text283())
				{
					marker = reader.ReadString();
				}
				else if (reader.Name == StringTable.Text284())
				{
					nextMarker = reader.ReadString();
				}
				else if (reader.Name == StringTable.Text285())
				{
					delimiters = reader.ReadString();
				}
				else if (reader.Name == StringTable.Text286())
				{
					state = reader.ReadString();
				}
				else if (reader.Name == StringTable.Text287())
				{
					// int.Parse and bool.Parse throw FormatException on malformed text, which
					// aborts the whole parse.
					maxKeys = int.Parse(reader.ReadString());
				}
				else if (reader.Name == StringTable.Text288())
				{
					istruncated = bool.Parse(reader.ReadString());
				}
				else if (reader.Name == StringTable.Text289())
				{
					encoding = reader.ReadString();
				}
				else if (HttpHelper.AreEqual(reader.Name, StringTable.Text290(), StringTable.Text291()))
				{
					contents.Add(ListingRow.Parse(reader));
				}
				else if (reader.Name == StringTable.Text292())
				{
					// Prefix elements inside a common-prefix group share the Text282 name with the
					// listing's own prefix, so they are consumed here rather than by the branch
					// above; AddRange enumerates the iterator at once.
					commonPrefixes.AddRange(ReadCommonPrefixes(reader));
				}
			}
			// Only the end tag named Text293 finishes the page; anything after it in the stream is
			// left unread.
			if (reader.NodeType == XmlNodeType.EndElement && reader.Name == StringTable.Text293())
			{
				return new ListBucketResult(name, prefix, marker, nextMarker, delimiters, state, maxKeys, istruncated, encoding,
					contents, commonPrefixes);
			}
		}
		// Running out of input before that end tag means the listing was cut short, so it throws
		// instead of returning a partial page.
		throw ClientLibException.Create(Language.strFailedParsListBucketResult);
	}

	/// <summary>
	/// Yields the text of every Text282 element up to the Text292 end tag, advancing the shared
	/// reader; it only runs when enumerated.
	/// </summary>
	private static IEnumerable<string> ReadCommonPrefixes(XmlReader reader)
	{
		while (reader.Read())
		{
			if (reader.NodeType == XmlNodeType.Element && reader.Name == StringTable.Text282())
			{
				yield return reader.ReadString();
			}
			if (reader.NodeType == XmlNodeType.EndElement && reader.Name == StringTable.Text292())
				break;
		}
	}
}
