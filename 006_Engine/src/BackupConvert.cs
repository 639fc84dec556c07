/*
 * Static conversion helpers for the backup engine. Timestamps move between DateTime, an ISO-like
 * text form and a compact 14-digit UTC form. Byte counts, rates and durations become display text
 * with unit labels from Resources, and import-job enums map onto the engine's own status enums.
 * Three history-record parsers split delimited text into BackupHistoryEntry objects; they differ
 * in separator, in the date formats they accept and in the fallback they store for an unreadable
 * date. Text encryption derives key bytes from a password string, caches them in localPasswordHash
 * and wraps AES-CBC output in Base32, so decrypting needs the same password string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Properties;
using TorbeRo.Backup.Engine.Utils;
using TorbeRo.Backup.Engine.Utils.Report;
using TorbeRo.Backup.Engine.WebService;
using TorbeRo.Base.Encryption;
using TorbeRo.S3Client.ImportExport;
using Obfuscated.Strings;

/// <summary>
/// Internal provider.
/// </summary>
public class BackupConvert
{
	public const string MaskValue = "*************";

	/// <summary>
	/// Derived key bytes, cached per password string and shared by every caller in the process;
	/// GetKeyData is the only writer and nothing here removes an entry.
	/// </summary>
	private static Dictionary<string, byte[]> localPasswordHash = new Dictionary<string, byte[]>();

	#region formatting and conversion

	internal static string ToUtcString(DateTime dt)
	{
		// DateTime.MaxValue serves as the no-date value (ParseLocalDate returns it for empty
		// input), so it becomes an empty string rather than a converted time.
		if (dt == DateTime.MaxValue)
			return string.Empty;

		return FormatDateTime(dt.ToUniversalTime());
	}

	/// <summary>
	/// Format provided DateTime object to specific string.
	/// </summary>
	/// <returns></returns>
	public static string FormatDateTime(DateTime dt)
	{
		if (dt == DateTime.MaxValue)
			return string.Empty;

		// Produces year-month-dayThour:minute:second with no zone suffix; every part after the
		// year is padded to two digits, so 9:05:03 prints as 09:05:03.
		return string.Format(
			DateTimeFormatInfo.InvariantInfo,
			"{0}-{1}-{2}T{3}:{4}:{5}",
			dt.Year.ToString(StringTable.lL()),
			dt.Month.ToString("d2"),
			dt.Day.ToString("d2"),
			dt.Hour.ToString("d2"),
			dt.Minute.ToString("d2"),
			dt.Second.ToString("d2"));
	}

	public static DateTime AsUtcDateTime(DateTime dt)
	{
		// The sentinels pass through unchanged: rebuilding MaxValue from whole seconds would lose
		// its last 0.9999999 s, and the result would no longer equal DateTime.MaxValue. Other
		// values keep only whole seconds and are relabelled Utc without shifting the clock time.
		if (dt == DateTime.MaxValue)
			return DateTime.MaxValue;

		if (dt == DateTime.MinValue)
			return DateTime.MinValue;

		return new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second, DateTimeKind.Utc);
	}

	/// <summary>
	/// Format provided DateTime object to specific string.
	/// </summary>
	/// <returns></returns>
	public static string FormatShortDateTime(DateTime dt)
	{
		return string.Format(CultureInfo.CurrentCulture, "{0} {1}", dt.ToShortDateString(), dt.ToShortTimeString());
	}

	public static string GetBackupTypeLabel(BackupType dbType)
	{
		switch (dbType)
		{
			case BackupType.Full:
				return Resources.strDatabaseBackupTypeFull;
			case BackupType.Differential:
				return Resources.strDatabaseBackupTypeDiff;
			case BackupType.Log:
				return Resources.strDatabaseBackupTypeLog;
			default:
				return Resources.strDatabaseBackupTypeFull;
		}
	}

	internal static DateTime ParseLocalDate(string dtString)
	{
		if (String.IsNullOrEmpty(dtString))
		{
			// Empty input gives MaxValue here, while ParseUtcDate returns MinValue for the same
			// input.
			return DateTime.MaxValue;
		}

		var dt = ParseUtcDate(dtString);
		dt = dt.ToLocalTime();

		return dt;
	}

	public static DateTime ParseUtcDate(string dtString)
	{
		if (String.IsNullOrEmpty(dtString))
		{
			return DateTime.MinValue;
		}

		// Reads the layout yyyyMMddHHmmss by position: characters 0-3 are the year, then two
		// characters each for month, day, hour, minute and second. Text shorter than 14 characters
		// or out-of-range values throw ArgumentOutOfRangeException, non-digits throw
		// FormatException, and characters after the fourteenth are ignored.
		var dt = new DateTime(
			Int32.Parse(dtString.Substring(0, 4)),
			Int32.Parse(dtString.Substring(4, 2)),
			Int32.Parse(dtString.Substring(6, 2)),
			Int32.Parse(dtString.Substring(8, 2)),
			Int32.Parse(dtString.Substring(10, 2)),
			Int32.Parse(dtString.Substring(12, 2)),
			DateTimeKind.Utc);

		return dt;
	}

	public static TimeSpan NormalizeDuration(TimeSpan duration)
	{
		return new TimeSpan(duration.Days, duration.Hours, duration.Minutes, duration.Seconds);
	}

	internal static BackupHistoryEntry ParseHistoryRecord(string purgedString)
	{
		// Fields by position: 0 operation type, 1 plan name, 2 retention days, 3 date in the
		// compact UTC form, 4 size in bytes, 5 expiry in the same form, 6 optional remote path.
		// Fewer than five fields returns null, and a non-numeric retention or size also rejects
		// the record.
		var elems = purgedString.Split(BackupHistoryEntry.Separator);
		if (elems.Length < 5) return null;

		DateTime dt;
		try
		{
			dt = ParseLocalDate(elems[3]);
		}
		catch (Exception)
		{
			Log2.ErrorFormat5("Failed to format string to datetime format. Date: {0}", purgedString);
			dt = DateTime.MaxValue;
		}

		BackupHistoryEntry purgedFileInfo = null;

		try
		{
			purgedFileInfo = new BackupHistoryEntry
			{
				PlanType = ParseOperationType(elems[0]),
				PlanName = elems[1],
				RetentionCoefficientDays = Int32.Parse(elems[2]),
				Date = dt,
				DataSize = Int64.Parse(elems[4]),
				FullRemotePath = elems.Length > 6 ? elems[6] : string.Empty
			};
		}
		catch (Exception)
		{
			Log2.ErrorFormat5("Failed to create purged files info. File: {0}", purgedString);
			return null;
		}

		try
		{
			// A record with exactly five fields makes elems[5] throw IndexOutOfRangeException,
			// which the catch turns into an ExpireDate of MaxValue.
			purgedFileInfo.ExpireDate = ParseUtcDate(elems[5]);
		}
		catch (Exception) { purgedFileInfo.ExpireDate = DateTime.MaxValue; }

		return purgedFileInfo;
	}

	internal static BackupHistoryEntry ParseHistoryRecordSafe(string itemStr)
	{
		// Splits on ';' and reads the date field as culture-invariant date-time text rather than
		// the compact form; an unreadable date becomes MinValue, not MaxValue.
		var arrSplit = itemStr.Split(new[] { ';' });
		if (arrSplit.Length < 5) return null;

		DateTime dt;
		if (!DateTime.TryParse(arrSplit[3], CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
		{
			Log2.ErrorFormat5("Failed to format string to datetime format. Date: {0}", itemStr);
			dt = DateTime.MinValue;
		}

		BackupHistoryEntry purgedFileInfo = null;
		try
		{
			purgedFileInfo = new BackupHistoryEntry()
			{
				PlanType = ParseOperationType(arrSplit[0]),
				PlanName = arrSplit[1],
				RetentionCoefficientDays = Int32.Parse(arrSplit[2]),
				Date = dt,
				DataSize = Int64.Parse(arrSplit[4]),
				FullRemotePath = arrSplit.Length > 6 ? arrSplit[6] : string.Empty
			};

			DateTime expireTimespan;
			// Expiry is tried first as date-time text in the current culture and converted to UTC;
			// otherwise ParseUtcDate reads it in the compact form.
			if (DateTime.TryParse(arrSplit[5], out expireTimespan))
				purgedFileInfo.ExpireDate = expireTimespan.ToUniversalTime();
			else
				purgedFileInfo.ExpireDate = BackupConvert.ParseUtcDate(arrSplit[5]);
		}
		catch
		{
			// A null entry means a numeric field failed, so null is returned. Otherwise the expiry
			// failed, for example because there is no sixth field, and the entry is kept with
			// ExpireDate MinValue.
			if(purgedFileInfo == null)
				Log2.ErrorFormat5("Failed to create purged files info. File: {0}", itemStr);
			else purgedFileInfo.ExpireDate = DateTime.MinValue;
		}

		return purgedFileInfo;
	}

	internal static BackupHistoryEntry ParseHistoryRecordFallback(string itemStr)
	{
		// Unlike the other two parsers, this one has no field-count check and no catch around the
		// required fields, so fewer than five fields or a non-numeric retention or size throws to
		// the caller. Dates are tried in the current culture first, then the invariant one.
		var arrSplit = itemStr.Split(new[] { ';' });
		DateTime dt;
        if (!(DateTime.TryParse(arrSplit[3], out dt) || DateTime.TryParse(arrSplit[3], CultureInfo.InvariantCulture, DateTimeStyles.None, out dt)))
		{
			Log2.ErrorFormat5("Failed to format string to datetime format. Date: {0}", arrSplit[3]);
			dt = DateTime.MinValue;
		}
	    BackupHistoryEntry purgedFileInfo = new BackupHistoryEntry()
	    {
	        PlanType = ParseOperationType(arrSplit[0]),
	        PlanName = arrSplit[1],
	        RetentionCoefficientDays = Int32.Parse(arrSplit[2]),
	        Date = dt,
	        DataSize = Int64.Parse(arrSplit[4]),
	        FullRemotePath = arrSplit.Length > 6 ? arrSplit[6] : string.Empty
	    };

	    try
		{
			DateTime timespan;
			// Expiry parsed as date-time text is kept as TryParse returns it, without UTC
			// conversion; otherwise ParseLocalDate reads the compact form as local time, which
			// turns an empty field into MaxValue.
			if (DateTime.TryParse(arrSplit[5], out timespan))
				purgedFileInfo.ExpireDate = timespan;
			else
				purgedFileInfo.ExpireDate = ParseLocalDate(arrSplit[5]);
		}
		catch { purgedFileInfo.ExpireDate = DateTime.MinValue; }

		return purgedFileInfo;
	}

	internal static OperationTypes ParseOperationType(string typeOfPlanStr)
	{
		// String == is an exact, case-sensitive ordinal match; text matching none of the three
		// values maps to OperationTypes.All.
		if (typeOfPlanStr == StringTable.lO())
			return OperationTypes.Purge;
		if (typeOfPlanStr == StringTable.KJ())
			return OperationTypes.Backup;
		if (typeOfPlanStr == StringTable.lo())
			return OperationTypes.Restore;
		return OperationTypes.All;
	}
	#endregion

	#region string resource formatting 

	public static string FormatByteSize(Int64 bytesCnt)
	{
		// Each step divides by 1024 and moves to the next unit, and values below 10 of a unit show
		// one more decimal. Example: 5,242,880 bytes gives 5120 KB, then 5.0, which is under 10,
		// so the result is 5.0 plus the MB label.
		if (bytesCnt < 1024)
			return bytesCnt.ToString(StringTable.lP()) + " " + Resources.strBytes;

		var dblSize = (double)(bytesCnt / 1024);
		if (dblSize < 1024)
			return dblSize.ToString(StringTable.lP()) + " " + Resources.strKB;

		dblSize /= 1024.0;
		if (dblSize < 1024)
		{
			if (dblSize < 10)
				return dblSize.ToString("0.0") + " " + Resources.strMB;
			return dblSize.ToString(StringTable.lP()) + " " + Resources.strMB;
		}
		dblSize /= 1024.0;
		if (dblSize < 1024)
		{
			if (dblSize < 10)
				return dblSize.ToString("0.00") + " " + Resources.strGB;
			return dblSize.ToString("0.0") + " " + Resources.strGB;
		}
		dblSize /= 1024.0;
		return dblSize.ToString("0.00") + " " + Resources.strTB;

	}

	public static string FormatBitRate(Int64 bytesPerSecondsCnt)
	{
		// Uses 1000 rather than 1024 and divides before multiplying by 8: 250,000 B/s gives 250 ×
		// 8 = 2000, which is at least 1000, so the result is 2.0 plus the Mbps label.
		var bitsPerSecondsCnt = bytesPerSecondsCnt / 1000 * 8;

		if (bitsPerSecondsCnt < 1000)
			return bitsPerSecondsCnt.ToString(StringTable.lP()) + " " + Resources.strKbps;

		return (bitsPerSecondsCnt / 1000.0).ToString("0.0") + " " + Resources.strMbps;
	}


	public static string FormatDuration(TimeSpan progress)
	{
		// Drops the fraction of a second before TimeSpan.ToString prints [-][d.]hh:mm:ss; 1 day, 2
		// h, 3 min and 4.7 s prints as 1.02:03:04.
		var newSpan = new TimeSpan(progress.Days, progress.Hours, progress.Minutes, progress.Seconds);
		return newSpan.ToString();
	}

	#endregion

	#region data conversion section
	public static string JoinStrings(IEnumerable elements)
	{
		var sb = new StringBuilder();
		// The foreach casts each element to string, so a non-string element throws
		// InvalidCastException; the separator from StringTable.bk() is added before an item only
		// once the builder already holds text.
		foreach (string str in elements)
		{
			if (sb.Length > 0)
				sb.Append(StringTable.bk());
			sb.Append(str);
		}
		return sb.ToString();
	}

	public static ImportBackupPlanStatuses ToImportPlanStatus(ImportStatus importStatus)
	{
		switch (importStatus)
		{
			case ImportStatus.ImportJobCompleted:
				return ImportBackupPlanStatuses.ImportJobCompleted;
			case ImportStatus.InitialBackupFinished:
				return ImportBackupPlanStatuses.InitialBackupFinished;
			case ImportStatus.NotStarted:
				return ImportBackupPlanStatuses.NotStarted;
			default:
				return ImportBackupPlanStatuses.Warning;
		}
	}

	public static ImportDeviceLocationStatuses ToImportDeviceLocationStatus(DeviceLocationStatus deviceLocationStatus)
	{
		switch(deviceLocationStatus)
		{
			case DeviceLocationStatus.AtAWS:
				return ImportDeviceLocationStatuses.AtAWS;
			case DeviceLocationStatus.NotReceived:
				return ImportDeviceLocationStatuses.NotReceived;
			case DeviceLocationStatus.Returned:
				return ImportDeviceLocationStatuses.Returned;
			default:
				return ImportDeviceLocationStatuses.UNSUPPORTED;
		}			
	}

	public static ImportJobProgressStatuses ToImportJobProgressStatus(JobProgressStatus jobProgressStatus)
	{
		switch (jobProgressStatus)
		{
			case JobProgressStatus.Canceled:
				return ImportJobProgressStatuses.Canceled;
			case JobProgressStatus.DeviceError:
				return ImportJobProgressStatuses.DeviceError;
			case JobProgressStatus.Expired:
				return ImportJobProgressStatuses.Expired;
			case JobProgressStatus.InProgress:
				return ImportJobProgressStatuses.InProgress;
			case JobProgressStatus.InvalidSignature:
				return ImportJobProgressStatuses.InvalidSignature;
			case JobProgressStatus.MissingDevice:
				return ImportJobProgressStatuses.MissingDevice;
			case JobProgressStatus.MissingSignature:
				return ImportJobProgressStatuses.MissingSignature;
			case JobProgressStatus.Pending:
				return ImportJobProgressStatuses.Pending;
			case JobProgressStatus.Success:
				return ImportJobProgressStatuses.Success;
			case JobProgressStatus.SuccessWithErrors:
				return ImportJobProgressStatuses.SuccessWithErrors;
			case JobProgressStatus.UnsupportedDeviceType:
				return ImportJobProgressStatuses.UnsupportedDeviceType;
			case JobProgressStatus.UnsupportedFileFormat:
				return ImportJobProgressStatuses.UnsupportedFileFormat;
			case JobProgressStatus.UnsupportedPowerSupply:
				return ImportJobProgressStatuses.UnsupportedPowerSupply;
			default:
				return ImportJobProgressStatuses.UNSUPPORTED;
		}		
	}

	public static string JoinList(List<string> list)
	{
		var sData = string.Empty;
		// Each item is followed by StringTable.lq(); afterwards the last two characters are cut
		// when more than one character was built, and an empty list yields an empty string.
		foreach (var item in list) sData += item + StringTable.lq();
		if (sData.Length > 1) sData = sData.Remove(sData.Length - 2, 2);
		return sData;
	}

	public static string RedactSecrets(string text)
	{
		var secretNames = new[]
		{
			StringTable.lR(), StringTable.lr(), StringTable.lr(), StringTable.lS(), StringTable.ls(),
			StringTable.lT(), StringTable.lt(), StringTable.lU(), StringTable.lu()
		};
		foreach (var name in secretNames)
		{
			// Each name is put into the StringTable.lV() format to build a regular expression, and
			// its matches are replaced with StringTable.lv(); the patterns run one after another
			// on the already-replaced text.
			var pattern = string.Format(StringTable.lV(), name);
			var regex = new Regex(pattern);
			text = regex.Replace(text, StringTable.lv());
		}
		return text;
	}

	#endregion

	#region crypting

	private static byte[] GetKeyData(string privateKey)
	{
		if (string.IsNullOrEmpty(privateKey))
		{
			throw new InvalidKeyException(StringTable.kn());
		}
		// check if our password is hashed
		if (!localPasswordHash.ContainsKey(privateKey))
		{
			// Stored under the exact password string, so a later call with the same string reuses
			// these bytes without calling CreateHash again; a null or empty password throws
			// InvalidKeyException before this point.
			localPasswordHash[privateKey] = CryptoFactory.CreateHash(privateKey, 128, new byte[8], 100000);
		}
		return localPasswordHash[privateKey];
	}

	public static string EncryptText(string sData, string key, byte[] iv)
	{
		byte[] outIV;
		return EncryptTextCore(sData, key, iv, out outIV);
	}

	public static string EncryptTextWithKey(string sData, string key, out byte[] byteOIV)
	{
		// Supplies no IV of its own and hands back through byteOIV whatever IV the encrypting
		// stream reports; EncryptText discards that IV instead.
		return EncryptTextCore(sData, key, (byte[])null, out byteOIV);
	}

	public static string EncryptTextCore(string sData, string key, byte[] iv, out byte[] byteOIV)
	{
		var bkey = GetKeyData(key);
		var plainBytes = Encoding.UTF8.GetBytes(sData);
		var encrypted = new List<byte>();

		using (var inputStream = new MemoryStream(plainBytes))
		{
			using (var encStream = new EncryptingStream(inputStream, EncryptionAlgorithm.AesCbcPkcs7, bkey, iv, true, true))
			{
				int current;
				// The UTF-8 bytes are pulled through the encrypting stream one byte at a time
				// until ReadByte returns -1. The IV copy below is taken while the stream is still
				// open.
				while ((current = encStream.ReadByte()) != -1)
					encrypted.Add((byte)current);

				byteOIV = new byte[encStream.PublicIV.Length];
				encStream.PublicIV.CopyTo(byteOIV, 0);
			}
		}
		return Base32Codec.Instance.Encode(encrypted.ToArray());
	}

	public static string DecryptText(string data, string key, out byte[] iv)
	{
		var bkey = GetKeyData(key);
		// Reverses EncryptTextCore: Base32 decode, decrypt with key bytes derived from the same
		// password string, then UTF-8 decode; iv is read from the stream only after all data has
		// been copied.
		var decoded = Base32Codec.Instance.Decode(data);

		using (var inputStream = new MemoryStream(decoded))
			using (var outputStream = new MemoryStream())
			{
				using (var decStream = new DecryptingStream(inputStream, EncryptionAlgorithm.AesCbcPkcs7, bkey, null))
				{
					ArrayHelper.CopyStreams(decStream, outputStream);
					iv = decStream.PublicIV;
				}
				return Encoding.UTF8.GetString(outputStream.ToArray());
			}
	}

	public static bool TryParseGuid(string str, out Guid res)
	{
		res = Guid.Empty;
		try
		{
			str = str.Trim();
			// Exactly 36 characters must remain after trimming, so the hyphenated form passes
			// while the 32-digit and braced forms are rejected. A null str throws on Trim and ends
			// up as false.
			if (str.Length != 36) return false;
			res = new Guid(str);
			return true;
		}
		catch
		{
			return false;
		}
	}
	#endregion

	// The worker's names (FormatHelper, DurationFormatter) for the conversions above.
	public static string FormatBytes(Int64 bytesCnt) { return FormatByteSize(bytesCnt); }
	public static string FormatSize(Int64 bytesCnt) { return FormatByteSize(bytesCnt); }
	public static string PrintSize(Int64 bytesCnt) { return FormatByteSize(bytesCnt); }
	public static string GetStringFromFileSize(Int64 bytesCnt) { return FormatByteSize(bytesCnt); }
	public static string ToRoundedFileSize(Int64 bytesCnt) { return FormatByteSize(bytesCnt); }
	/// <summary>
	/// Format is overloaded: this TimeSpan form formats a duration and the Int64 form below formats
	/// a byte count; an int argument binds to the Int64 form through implicit widening.
	/// </summary>
	public static string Format(TimeSpan progress) { return FormatDuration(progress); }
	public static string ToProgressString(TimeSpan progress) { return FormatDuration(progress); }
	public static string FormatTimeInterval(TimeSpan progress) { return FormatDuration(progress); }
	public static ImportDeviceLocationStatuses ToDeviceLocationStatus(DeviceLocationStatus status) { return ToImportDeviceLocationStatus(status); }
	public static ImportJobProgressStatuses ToJobProgressStatus(JobProgressStatus status) { return ToImportJobProgressStatus(status); }
	/// <summary>The time without its fraction of a second.</summary>
	public static DateTime RemoveMilliseconds(DateTime dt) { return new DateTime(dt.Ticks - dt.Ticks % TimeSpan.TicksPerSecond, dt.Kind); }
	public static string Format(Int64 bytesCnt) { return FormatByteSize(bytesCnt); }
}
