/*
 * Creates engine objects: a new S3Connection typed as a BaseConnection, and a BackupQueue built
 * from a flag.
 */
using TorbeRo.Backup.Engine.Cloud.Connection;

public static class ConnectionFactory
{
  public static BaseConnection CreateS3Connection()
  {
    return new S3Connection();
  }

  internal static BackupQueue CreateWithFlag(bool flag)
  {
    return new BackupQueue(flag);
  }
}
