/*
 * Merges part objects stored under a bucket prefix into one object named prefix plus fileName.
 * Each listed object whose name after the prefix matches the part pattern, plus the existing whole
 * object when includeWhole is set, is downloaded into a fresh scratch folder and checked against
 * its stored MD5. The files are concatenated, the merged length is checked, the result is uploaded
 * and its MD5 verified, and only then are parts optionally deleted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using TorbeRo.Base.Collections;
using TorbeRo.Base.Exceptions;
using TorbeRo.WalrusClient.Properties;
using StringTables;

public static class MultipartUploader
{
	public static void UploadFile(AclStorage storage, string bucket, string prefix, string localFolder, string fileName, bool includeWhole, bool deleteParts, int maxParts, RequestOptions options)
	{
		string text = Path.Combine(localFolder, StringTable.Text295());
		// The scratch folder is emptied first so files left from an earlier run are not merged in.
		if (Directory.Exists(text))
		{
			ErrorLogger.Debug(StringTable.Text296(), text);
			Directory.Delete(text, true);
		}
		ErrorLogger.Debug(StringTable.Text297(), text);
		Directory.CreateDirectory(text);
		List<string> list = new List<string>();
		int num = 0;
		PartNameComparer comparer = new PartNameComparer();
		comparer.folderSuffix = fileName;
		ReadOnlyList<ItemInfo> readOnlyList = storage.ListObjectsInFolder(bucket, prefix, null, options);
		if (readOnlyList.Count == 0 || (readOnlyList.Count == 1 && readOnlyList[0].GetKey().Substring(prefix.Length) == comparer.folderSuffix))
		{
			ErrorLogger.Debug(StringTable.Text298());
			return;
		}
		foreach (ItemInfo item in readOnlyList)
		{
			string text2 = item.GetKey().Substring(prefix.Length);
			// num advances only for pattern matches, so with maxParts 2 the first two matching
			// parts are taken and the third and later are skipped; the whole object bypasses the
			// limit.
			if ((Regex.IsMatch(text2, StringTable.Text299()) && num++ < maxParts) || (includeWhole && text2 == comparer.folderSuffix))
			{
				string text3 = Path.Combine(text, text2);
				ErrorLogger.Debug(StringTable.Text300(), item.GetKey());
				try
				{
					storage.DownloadToFile(bucket, item.GetKey(), null, text3, null, options);
				}
				catch (Exception ex)
				{
					ErrorLogger.Error(StringTable.Text301(), item.GetKey(), ex.Message);
					// A failed download stops the merge, since a missing part would corrupt the result.
					throw;
				}
				VerifyMd5(storage, bucket, item.GetKey(), text3);
				list.Add(text3);
			}
			else
			{
				ErrorLogger.Debug(StringTable.Text302(), item.GetKey());
			}
		}
		if (list.Count == 0 || (list.Count == 1 && Path.GetFileName(list[0]) == comparer.folderSuffix))
		{
			ErrorLogger.Debug(StringTable.Text298());
			return;
		}
		string text4 = Path.Combine(text, comparer.folderSuffix + StringTable.Text303());
		ErrorLogger.Debug(StringTable.Text304(), text4);
		using (Stream stream = File.Create(text4))
		{
			// PartNameComparer puts the whole object first, so the merged file begins with its
			// existing content followed by the parts in string order.
			list.Sort(new Comparison<string>(comparer.Compare));
			foreach (string item2 in list)
			{
				ErrorLogger.Debug(StringTable.Text305(), item2);
				using (Stream stream2 = File.OpenRead(item2))
				{
					HttpHelper.CopyStream(stream2, stream);
				}
			}
		}
		List<long> list3 = list.ConvertAll<long>(GetFileLength);
		long num2 = HttpHelper.Aggregate<long, long>(list3, AddLengths);
		long num3 = new FileInfo(text4).Length;
		// The merged file must be exactly the sum of the pieces, e.g. parts of 5, 5 and 3 bytes
		// give 13.
		if (num3 != num2)
		{
			throw ClientLibException.Create(Resources.strFormatByteLenthMisMatch, num2, num3);
		}
		string headerValue = Convert.ToBase64String(HttpHelper.ComputeMd5(File.OpenRead(text4)));
		HeaderMap headers = new HeaderMap();
		headers[HeaderNames.aiG] = headerValue;
		headers[HeaderNames.aiH] = DefaultValues.agH;
		ErrorLogger.Debug(StringTable.Text306(), text4, HttpHelper.FormatSize(num3));
		storage.UploadStream(bucket, prefix + comparer.folderSuffix, headers, File.OpenRead(text4), num3, options);
		VerifyMd5(storage, bucket, prefix + comparer.folderSuffix, text4);
		// Deletion comes after the upload is verified and skips the whole object, since it was
		// just replaced.
		if (deleteParts)
		{
			foreach (string item3 in list)
			{
				if (Path.GetFileName(item3) != comparer.folderSuffix)
				{
					string text5 = prefix + Path.GetFileName(item3);
					ErrorLogger.Debug(StringTable.Text307(), text5);
					storage.DeleteObject(bucket, text5, null);
				}
			}
		}
		ErrorLogger.Debug(StringTable.Text308());
	}

	/// <summary>
	/// Hashes the local file as hex and compares it with the object's metadata value under aiI,
	/// stripped of surrounding quotes; a mismatch throws with the key and both digests.
	/// </summary>
	private static void VerifyMd5(AclStorage storage, string bucket, string key, string localPath)
	{
		string text = HttpHelper.ToHexString(HttpHelper.ComputeMd5(File.OpenRead(localPath)));
		string left = storage.GetMetadata(bucket, key, null)[HeaderNames.aiI];
		string text2 = left.Trim('"');
		if (text != text2)
		{
			throw ClientLibException.Create(Resources.strFormaMD5MisMatch, key, text2, text);
		}
	}

	private static long GetFileLength(string path)
	{
		return new FileInfo(path).Length;
	}

	private static long AddLengths(long first, long second)
	{
		return first + second;
	}

	private sealed class PartNameComparer
	{
		public string folderSuffix;

		/// <summary>
		/// Any name equal to folderSuffix sorts before everything else; other names use
		/// culture-sensitive string.CompareTo on the full path.
		/// </summary>
		public int Compare(string first, string second)
		{
			if (Path.GetFileName(first) == folderSuffix)
			{
				return -1;
			}
			if (Path.GetFileName(second) == folderSuffix)
			{
				return 1;
			}
			return first.CompareTo(second);
		}
	}
}
