/*
 * Immutable description of one version of a file, made of checksum, size and last-modified stamp,
 * all set only by the constructor; Equals treats two instances as the same version only when all
 * three match exactly.
 */
using System;

public class FileFingerprint : IEquatable<FileFingerprint>
{
	long size;
	long timestamp;
	uint checksum;
	public long Size
	{
		get { return size; }
		private set { size = value; }
	}
	public long Timestamp
	{
		get { return timestamp; }
		private set { timestamp = value; }
	}
	public uint Checksum
	{
		get { return checksum; }
		private set { checksum = value; }
	}

	public FileFingerprint(uint crc, long sz, long lastMod)
	{
		Checksum = crc; Size = sz; Timestamp = lastMod;
	}

	public bool Equals(FileFingerprint version)
	{
		return Size == version.Size &&
			   Timestamp == version.Timestamp &&
			   Checksum == version.Checksum;
	}
}
