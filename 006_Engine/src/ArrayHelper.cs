using System.IO;

/// <summary>
/// Small value and stream helpers: whether a value is one of a list, and a stream copy.
/// </summary>
public static class ArrayHelper
{
    public static bool IsOneOf(object value, object[] values)
    {
        foreach (object candidate in values)
        {
            if (Equals(value, candidate))
            {
                return true;
            }
        }
        return false;
    }

    public static bool IsAny(object value, object[] values)
    {
        return IsOneOf(value, values);
    }

    public static void CopyStreams(Stream source, Stream target)
    {
        byte[] buffer = new byte[81920];
        int read;
        while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
        {
            target.Write(buffer, 0, read);
        }
    }

    public static bool IsAnyOf(object value, object[] values) { return IsOneOf(value, values); }
}
