/*
 * Plain data holder for one drive entry cached by DrivePathResolver: its lookup key, its volume
 * serial as hex text and its drive type, plus a Sequence number.
 */
using System.IO;

public class DriveDetails
{
	private int sequence;
	private string rootPath;
	private string volumeSerial;
	private DriveType driveType;
	
	public int Sequence
	{
		get { return sequence; }
		set { sequence = value; }
	}
	public string RootPath
	{
		get { return rootPath; }
		set { rootPath = value; }
	}
	public string VolumeSerial
	{
		get { return volumeSerial; }
		set { volumeSerial = value; }
	}
	public DriveType DriveType
	{
		get { return driveType; }
		set { driveType = value; }
	}
}
