/*
 * Static helpers that turn loosely typed values into ints, longs, uints, Guids, doubles, booleans,
 * strings, nullable values, byte arrays, dates and time spans. The OrDefault methods return the
 * given default for null, DBNull (whose text is empty) or unparsable text, while ToInt, ToUInt and
 * ToLong throw instead. Dates use a fixed 14-digit text form that ToDateTimeOrDefault reads and
 * FormatDateTime writes.
 */
using Obfuscated.Strings;
using System;

internal static class ValueConverter
{
	public static int ToIntOrDefault(object value, int defaultValue)
	{
		int result = defaultValue;
		if (value is int)
		{
			return (int)value;
		}
		// A boxed long is narrowed in a checked context, so a value outside the int range throws
		// OverflowException rather than giving the default.
		if (value is long)
		{
			return checked((int)(long)value);
		}
		// Other values go through their text: "42" gives 42, while "4x", null or empty text give
		// defaultValue.
		if (value != null && !string.IsNullOrEmpty(value.ToString()))
		{
			if (!int.TryParse(value.ToString(), out result)) { result = defaultValue; }
		}
		return result;
	}

	public static int ToInt(object value)
	{
		if (value is int)
		{
			return (int)value;
		}
		if (value is long)
		{
			return checked((int)(long)value);
		}
		if (value != null && !string.IsNullOrEmpty(value.ToString()))
		{
			return int.Parse(value.ToString());
		}
		// Reached for null or empty text; text that is not a valid int makes int.Parse throw
		// instead.
		throw new ArgumentNullException();
	}

	public static byte[] ToByteArray(object value)
	{
		if (value == null || value is DBNull)
		{
			return null;
		}
		// Any non-null value other than a byte array throws InvalidCastException.
		return (byte[])value;
	}

	public static uint ToUIntOrDefault(object value, uint defaultValue)
	{
		// Only a boxed uint is taken directly; a boxed int goes through its text, so -1 fails to
		// parse and yields defaultValue.
		if (value is uint)
		{
			return (uint)value;
		}
		uint result = defaultValue;
		if (value != null && !string.IsNullOrEmpty(value.ToString()))
		{
			if (!uint.TryParse(value.ToString(), out result)) { result = defaultValue; }
		}
		return result;
	}

	public static uint ToUInt(object value)
	{
		if (value is uint)
		{
			return (uint)value;
		}
		if (value != null && !string.IsNullOrEmpty(value.ToString()))
		{
			return uint.Parse(value.ToString());
		}
		throw new ArgumentNullException();
	}

	public static long ToLongOrDefault(object value, long defaultValue)
	{
		if (value is long)
		{
			return (long)value;
		}
		if (value is int)
		{
			return (int)value;
		}
		long result = defaultValue;
		if (value != null && !string.IsNullOrEmpty(value.ToString()))
		{
			if (!long.TryParse(value.ToString(), out result)) { result = defaultValue; }
		}
		return result;
	}

	public static long ToLong(object value)
	{
		if (value is long)
		{
			return (long)value;
		}
		if (value is int)
		{
			return (int)value;
		}
		if (value != null && !string.IsNullOrEmpty(value.ToString()))
		{
			return long.Parse(value.ToString());
		}
		throw new ArgumentNullException();
	}

	public static Guid ToGuidOrDefault(object value, Guid defaultValue)
	{
		Guid result = defaultValue;
		if (value != null && !string.IsNullOrEmpty(value.ToString()))
		{
			try
			{
				result = new Guid(value.ToString());
			}
			catch
			{
			}
		}
		return result;
	}

	public static double ToDoubleOrDefault(object value, long defaultValue)
	{
		double result = defaultValue;
		if (value != null && !string.IsNullOrEmpty(value.ToString()))
		{
			if (!double.TryParse(value.ToString(), out result)) { result = defaultValue; }
		}
		return result;
	}

	public static DateTime ToDateTimeOrDefault(object value, DateTime defaultValue)
	{
		DateTime result = defaultValue;
		try
		{
			if (value != null && !string.IsNullOrEmpty(value.ToString()))
			{
				string text = value.ToString();
				// Only 14-character text is read, as year, month, day, hour, minute and second in
				// digit groups of 4, 2, 2, 2, 2 and 2, and the result is marked UTC; any other
				// length returns defaultValue unchanged. The text that FormatDateTime writes for
				// DateTime.MaxValue maps back to MaxValue.
				if (text.Length == 14)
				{
					if (string.CompareOrdinal(text, StringTable.Dv()) == 0)
					{
						return DateTime.MaxValue;
					}
					result = new DateTime(int.Parse(text.Substring(0, 4)), int.Parse(text.Substring(4, 2)), int.Parse(text.Substring(6, 2)), int.Parse(text.Substring(8, 2)), int.Parse(text.Substring(10, 2)), int.Parse(text.Substring(12, 2)));
					return DateTime.SpecifyKind(result, DateTimeKind.Utc);
				}
			}
		}
		catch (Exception ex)
		{
			// Digits that do not parse, or that form an invalid date, are logged with the value
			// and give defaultValue.
			Log2.Error2(StringTable.DW() + value, ex);
		}
		return result;
	}

	public static TimeSpan ToTimeSpan(object value)
	{
		int days = 0;
		int hours = 0;
		int minutes = 0;
		int seconds = ToIntOrDefault(value, 0);
		// Splits seconds into days, hours and minutes: 90061 gives 1 day with 3661 left, then 1
		// hour with 61 left, then 1 minute and 1 second. At an exact boundary such as 3600, the
		// value stays in seconds, and the TimeSpan constructor carries it over to the same span.
		if (seconds > 86400)
		{
			days = seconds / 86400;
			seconds %= 86400;
		}
		if (seconds > 3600)
		{
			hours = seconds / 3600;
			seconds %= 3600;
		}
		if (seconds > 60)
		{
			minutes = seconds / 60;
			seconds %= 60;
		}
		return new TimeSpan(days, hours, minutes, seconds);
	}

	public static string FormatDateTime(DateTime value)
	{
		if (value == DateTime.MaxValue)
		{
			return string.Format(StringTable.Dv());
		}
		return string.Format(StringTable.Dw(), value.Year, value.Month, value.Day, value.Hour, value.Minute, value.Second);
	}

	public static int ToTotalSeconds(TimeSpan value)
	{
		// Convert.ToInt32 rounds to the nearest whole second, with halves going to even (2.5 gives
		// 2), and throws OverflowException beyond the int range.
		return Convert.ToInt32(value.TotalSeconds);
	}

	public static bool ToBoolOrDefault(object value, bool defaultValue)
	{
		bool result = defaultValue;
		if (value != null && !string.IsNullOrEmpty(value.ToString()))
		{
			// Convert.ToBoolean accepts "True" or "False" text and numeric values, where nonzero
			// is true; other text such as "1" throws FormatException.
			result = Convert.ToBoolean(value);
		}
		return result;
	}

	public static string ToStringOrEmpty(object value)
	{
		return ToStringOrDefault(value, string.Empty);
	}

	public static string ToStringOrDefault(object value, string defaultValue)
	{
		if (value != null && !string.IsNullOrEmpty(value.ToString()))
		{
			return string.Format(StringTable.DX(), value);
		}
		return defaultValue;
	}

	public static Nullable<bool> ToNullableBool(object value)
	{
		Nullable<bool> result = default(Nullable<bool>);
		int flag = -1;
		if (value is int)
		{
			flag = (int)value;
		}
		else if (value != null && !string.IsNullOrEmpty(value.ToString()))
		{
			if (!int.TryParse(value.ToString(), out flag)) { flag = -1; }
		}
		// Maps -1 to null, 0 to false and 1 to true; any other number, such as 2, also leaves
		// null. NullableBoolToInt performs the reverse mapping.
		if (flag == -1)
		{
			result = default(Nullable<bool>);
		}
		else if (flag == 0)
		{
			result = new Nullable<bool>(false);
		}
		else if (flag == 1)
		{
			result = new Nullable<bool>(true);
		}
		return result;
	}

	public static Nullable<int> ToNullableInt(object value)
	{
		Nullable<int> result = default(Nullable<int>);
		int num = ToIntOrDefault(value, -1);
		// Negative numbers give null, and so does unparsable text, since it yields the -1 default.
		if (num >= 0)
		{
			result = new Nullable<int>(num);
		}
		return result;
	}

	public static Nullable<long> ToNullableLong(object value)
	{
		Nullable<long> result = default(Nullable<long>);
		long num = ToLongOrDefault(value, -1L);
		if (num >= 0)
		{
			result = new Nullable<long>(num);
		}
		return result;
	}

	public static int NullableBoolToInt(Nullable<bool> value)
	{
		if (!value.HasValue)
		{
			return -1;
		}
		if (value.Value)
		{
			return 1;
		}
		return 0;
	}

	public static bool IsNull(object value)
	{
		if (value == null)
		{
			return true;
		}
		if (value is DBNull)
		{
			return true;
		}
		return false;
	}
}
