/*
 * Maps Windows paths to volume identity and to recorded history folders. The static constructor
 * seeds driveDetailsDict with one key per drive letter and a null value. GetVolumeSerial fills
 * entries lazily through LoadDiskInfo, which reads the serial via GetVolumeInformation;
 * local-share paths get their own entry through LoadDiskInfoUNC, which borrows the serial of the
 * underlying drive. Lookups and fills hold _sDictAccess, a lock that is re-entrant on the same
 * thread, so the nested calls do not deadlock. MapSharePath swaps a drive prefix for the folder
 * recorded for that letter, loading _historyPathList once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using TorbeRo.Backup.Engine.PlanHistory;
using static TorbeRo.Backup.Engine.PlanHistory.SqliteDatabaseAccessor;

public static class DrivePathResolver
{
	/// <summary>
	/// Keyed by lower-case drive letter without the colon, such as "c", or by lower-case share
	/// folder name. A null value means the letter is known but not yet loaded; a missing key means
	/// the letter did not exist when the class was initialised.
	/// </summary>
	private static readonly Dictionary<string, DriveDetails> driveDetailsDict;
	private static readonly object _sDictAccess = new object();
	/// <summary>
	/// Loaded on the first MapSharePath call and never refreshed afterwards.
	/// </summary>
	private static Dictionary<string, string> _historyPathList;

	/// <summary>
	/// Bit flags that GetVolumeInformation writes to fileSystemFlags and that can be combined
	/// bitwise; the value is received here but never inspected.
	/// </summary>
	[Flags]
	public enum VolumeFeatures : uint
	{
		/// <summary>
		/// The file system supports case-sensitive file names.
		/// </summary>
		CaseSensitiveSearch = 1,
		/// <summary>
		/// The file system preserves the case of file names when it places a name on disk.
		/// </summary>
		CasePreservedNames = 2,
		/// <summary>
		/// The file system supports Unicode in file names.
		/// </summary>
		UnicodeOnDisk = 4,
		/// <summary>
		/// The file system preserves and enforces ACLs
		/// </summary>
		PersistentAcls = 8,
		FileCompression = 16,
		VolumeQuotas = 32,
		/// <summary>
		/// The specified volume supports sparse files.
		/// </summary>
		SupportsSparseFiles = 64,
		/// <summary>
		/// The specified volume supports reparse points.
		/// </summary>
		SupportsReparsePoints = 128,
		VolumeIsCompressed = 32768,
		SupportsObjectIds = 65536,
		SupportsEncryption = 131072,
		NamedStreams = 262144,
		ReadOnlyVolume = 0X00080000,
		SequentialWriteOnce = 0X00100000,
		SupportsTransactions = 0X00200000,
	}

	[DllImport("Kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
	static extern bool GetVolumeInformation(
										[MarshalAs(UnmanagedType.LPTStr)] string pathName,
										[MarshalAs(UnmanagedType.LPTStr)]StringBuilder volumeNameBuffer,
										int volumeNameSize,
										out uint volumeSerialNumber,
										out uint maximumComponentLength,
										out VolumeFeatures fileSystemFlags,
										[MarshalAs(UnmanagedType.LPTStr)]StringBuilder fileSystemNameBuffer,
										int nFileSystemNameSize);

	[DllImport("mpr.dll", CharSet = CharSet.Unicode, SetLastError = true)]
	static extern int WNetGetConnection(
		[MarshalAs(UnmanagedType.LPTStr)] string localName,
		[MarshalAs(UnmanagedType.LPTStr)] StringBuilder remoteName,
		ref int length);

	/// <summary>
	/// A name such as "C:\\" is reduced to "c", and names without ":\\" are only lower-cased.
	/// Drives attached after this runs have no key, so GetVolumeSerial returns an empty string for
	/// them.
	/// </summary>
	static DrivePathResolver()
	{
		driveDetailsDict = new Dictionary<string, DriveDetails>();

		foreach (var curDrive in DriveInfo.GetDrives())
		{
			string drName;
			if (curDrive.Name.Contains(":\\"))
				drName = curDrive.Name.Substring(0, curDrive.Name.IndexOf(":\\")).ToLower();
			else drName = curDrive.Name.ToLower();
			driveDetailsDict.Add(drName, null);
		}
	}

	/// <summary>
	/// Replaces the entry on every call, even one that is already loaded. Only ready fixed, network
	/// or removable drives get a serial; any other drive gets an empty string and an error log.
	/// </summary>
	private static void LoadDiskInfo(string diskLetter)
	{
		lock (_sDictAccess)
		{
			Log2.InfoFormat4("Start loading disk info {0}", diskLetter);
			var curDrive = new DriveInfo(diskLetter);
			var curDriv = new DriveDetails();
			curDriv.RootPath = diskLetter;
			if ((curDrive.DriveType == DriveType.Fixed || curDrive.DriveType == DriveType.Network || curDrive.DriveType == DriveType.Removable)
				&& curDrive.IsReady)
			{
				curDriv.VolumeSerial = GetSerialNumber(curDrive.Name);
				Log2.InfoFormat3("End loading disk info {0} Serial:{1}", curDriv.RootPath, curDriv.VolumeSerial);
			}
			else
			{
				curDriv.VolumeSerial = string.Empty;
				Log2.ErrorFormat5("Disk is not ready: {0}", diskLetter);
			}
			curDriv.DriveType = curDrive.DriveType;
			driveDetailsDict[diskLetter] = curDriv;
		}
	}

	/// <summary>
	/// Runs at most once per share key. If the share's drive letter is known, that drive is
	/// reloaded and its serial and type are copied; otherwise the serial is empty and DriveType
	/// keeps its default value, Unknown.
	/// </summary>
	private static void LoadDiskInfoUNC(string diskLetter)
	{
		lock (_sDictAccess)
		{
			if (!driveDetailsDict.ContainsKey(diskLetter))
			{
				Log2.InfoFormat4("Start loading UNC disk info {0}", diskLetter);
				var lDiskInfo = DrivePathParser.GetDriveLetter(diskLetter).ToLower();
				var curDriv = new DriveDetails();
				curDriv.RootPath = diskLetter;
				if (driveDetailsDict.ContainsKey(lDiskInfo))
				{
					LoadDiskInfo(lDiskInfo);
					curDriv.VolumeSerial = driveDetailsDict[lDiskInfo].VolumeSerial;
					curDriv.DriveType = driveDetailsDict[lDiskInfo].DriveType;
				}
				else
				{
					curDriv.VolumeSerial = string.Empty;
				}
				driveDetailsDict.Add(diskLetter, curDriv);
			}
		}
	}

	private static string GetSerialNumber(string driveName)
	{
		try
		{
			if (string.IsNullOrEmpty(driveName))
				return string.Empty;
			if (driveName.Contains(":\\"))
			{
				driveName = driveName.Substring(0, driveName.IndexOf(":\\"));
			}
			var volNameBuffer = new StringBuilder(261);
			var sysNameBuffer = new StringBuilder(261);
			uint serialNum;
			uint maxCompLen;
			VolumeFeatures sysFlags;

			bool retVal = GetVolumeInformation(
				string.Format("{0}:\\", driveName),
				volNameBuffer,
				volNameBuffer.Capacity,
				out serialNum,
				out maxCompLen,
				out sysFlags,
				sysNameBuffer,
				sysNameBuffer.Capacity);
			if (!retVal)
			{
				// Turns the last Win32 error into an exception, so the single catch handles both
				// API failure and any other exception by logging and returning an empty string.
				Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
			}
			// Lower-case hex without padding, so a serial of 0x00AB becomes "ab".
			return string.Format("{0:x}", serialNum);
		}
		catch (Exception exc)
		{
			Log2.Error2(string.Format("Error getting system information for drive {0}:", driveName), exc);
			return string.Empty;
		}
	}

	/// <summary>
	/// Replaces substrings of old prefix with new prefix
	/// </summary>		
	public static string ReplacePathPrefix(string sPath, string sOldPathPrefix, string sNewPathPrefix)
	{
		// Equal prefixes, ignoring case, return the path untouched. Trailing backslashes are
		// trimmed from both prefixes, so "c:\\data\\a.txt" with "c:\\" replaced by "d:\\" becomes
		// "d:\\data\\a.txt".
		if (string.Compare(sOldPathPrefix, sNewPathPrefix, StringComparison.OrdinalIgnoreCase) == 0)
			return sPath;
		string sOldWN = sOldPathPrefix.TrimEnd('\\');
		string sNewWN = sNewPathPrefix.TrimEnd('\\');
		return ReplacePath(sPath, sOldWN, sNewWN, StringComparison.CurrentCultureIgnoreCase);
	}

	/// <summary>
	/// Replaces substrings of old prefix with new prefix
	/// </summary>
	/// <param name="sPath">Original string</param>
	/// <param name="sOldPathPrefix">String to be replaced</param>
	/// <param name="sNewPathPrefix">Replacement for string</param>
	/// <param name="stringComparisonType"></param>
	/// <returns></returns>
	private static string ReplacePath(string sPath, string sOldPathPrefix, string sNewPathPrefix,
									  StringComparison stringComparisonType)
	{
		var sb = new StringBuilder();
		var prevPos = 0;
		// Replaces every occurrence of the old prefix, not only the leading one, comparing with
		// the given StringComparison.
		for (var curPos = sPath.IndexOf(sOldPathPrefix, stringComparisonType);
			 curPos != -1;
			 curPos = sPath.IndexOf(sOldPathPrefix, curPos, stringComparisonType))
		{
			// Append characters from previous substring to this occurence of oldValue.
			sb.Append(sPath.Substring(prevPos, curPos - prevPos));
			sb.Append(sNewPathPrefix);
			curPos += sOldPathPrefix.Length;
			prevPos = curPos;
		}
		// Append from previous substring to the end of value.
		sb.Append(sPath.Substring(prevPos));
		return sb.ToString();
	}

	/// <summary>
	/// Local-share paths are checked first; any other path needs ":\\" and a letter that was
	/// present at startup, otherwise the result is empty.
	/// </summary>
	public static string GetVolumeSerial(string diskLetter)
	{
		lock (_sDictAccess)
		{
			if (HistoryPathHelper.IsLocalShare(diskLetter))
			{
				string localShareFolder = HistoryPathHelper.GetLocalShareNameFromHistoryPath(diskLetter).ToLower();
				LoadDiskInfoUNC(localShareFolder);
				return driveDetailsDict[localShareFolder].VolumeSerial;
			}

			if (diskLetter.Contains(":\\"))
			{
				string lDriveLetter = GetDriveRoot(diskLetter);

				if (!driveDetailsDict.ContainsKey(lDriveLetter))
				{
					return string.Empty;
				}
				if (driveDetailsDict[lDriveLetter] == null)
				{
					LoadDiskInfo(lDriveLetter);
				}
				return driveDetailsDict[lDriveLetter].VolumeSerial;
			}

			return string.Empty;
		}
	}

	/// <summary>
	/// "C:\\x" gives "c"; text without ":\\", such as "c:" alone, gives an empty string.
	/// </summary>
	public static string GetDriveRoot(string fileName)
	{
		if(fileName.Contains(@":\"))
		   return fileName.Substring(0, fileName.IndexOf(@":\")).ToLower();
		return string.Empty;
	}

	public static bool IsNetworkDrive(string diskLetter)
	{
		if (diskLetter.Contains(@":\"))
		{
			string lDriveLetter = GetDriveRoot(diskLetter);
			var curDrive = new DriveInfo(lDriveLetter);
			return (curDrive.DriveType == DriveType.Network);
		}
		return false;
	}

	public static string ResolveMappedPath(string diskLetter)
	{
		var volNameBuffer = new StringBuilder(512);
		
		int length = volNameBuffer.Capacity;
		
		// Only a letter followed by ':' is looked up. A return of 0 means the drive is mapped:
		// "Z:" gives the remote name itself, and "Z:\\docs\\a.txt" gives the remote name combined
		// with "docs\\a.txt". Any other case returns the input unchanged.
		if ((diskLetter.Length >= 2) && (diskLetter[1] == ':'))
		{
			char upCase = diskLetter[0];
			if (
				((upCase >= 'a') && (upCase <= 'z')) ||
				((upCase >= 'A') && (upCase <= 'Z')))
			{
				int ret_val = WNetGetConnection(diskLetter.Substring(0, 2), volNameBuffer, ref length);

				if (ret_val == 0)
				{
					if (diskLetter.Length == 2)
						return volNameBuffer.ToString();
					var fileName = Path.GetFullPath(diskLetter).Substring(Path.GetPathRoot(diskLetter).Length);
					return Path.Combine(volNameBuffer.ToString().TrimEnd(), fileName);
				}
			}
		}
		return diskLetter;
	}

	public static string MapSharePath(string fileName)
	{
		if (_historyPathList == null)
			_historyPathList = BaseDatabaseUtil.GetFolderListHistoryOfBackup();

		string driveSerial = GetDriveRoot(fileName);
		// The key is the lower-case letter from GetDriveRoot; the "e:\\" prefix built from it
		// still matches "E:\\" because ReplacePathPrefix ignores case. No mapping returns an empty
		// string, which ResolveSharePath relies on.
		if (!string.IsNullOrEmpty(driveSerial) && _historyPathList.ContainsKey(driveSerial))
		{
			return ReplacePathPrefix(
			   fileName,
			   string.Format(@"{0}:\", driveSerial),
			   _historyPathList[driveSerial]);
		}

		return string.Empty;
	}

	public static string ResolveSharePath(string filePath)
	{
		string getSafeLetter = MapSharePath(filePath);
		// Falls back to the original path when no history folder is recorded for its drive.
		if (string.IsNullOrEmpty(getSafeLetter))
			return filePath;

		return getSafeLetter;
	}
}
