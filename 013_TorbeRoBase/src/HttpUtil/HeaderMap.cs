using System;
using System.Collections.Generic;

/// <summary>
/// HTTP header or query fields by name, names compared without case. Reading a name that is not
/// there gives null. Global, as its callers (the Walrus client) import no common TorbeRo.Base
/// namespace.
/// </summary>
public class HeaderMap : Dictionary<string, string>
{
    public HeaderMap()
        : base(StringComparer.OrdinalIgnoreCase)
    {
    }

    /// <summary>A copy of another map (an empty map for null).</summary>
    public HeaderMap(IDictionary<string, string> other)
        : base(StringComparer.OrdinalIgnoreCase)
    {
        if (other != null)
        {
            foreach (KeyValuePair<string, string> pair in other)
                this[pair.Key] = pair.Value;
        }
    }

    public new string this[string name]
    {
        get
        {
            string value;
            return TryGetValue(name, out value) ? value : null;
        }
        set { base[name] = value; }
    }

    /// <summary>Each field turned into one value, in the map's order.</summary>
    public List<TOutput> ConvertAll<TOutput>(Converter<KeyValuePair<string, string>, TOutput> converter)
    {
        List<TOutput> result = new List<TOutput>(Count);
        foreach (KeyValuePair<string, string> pair in this)
            result.Add(converter(pair));
        return result;
    }
}
