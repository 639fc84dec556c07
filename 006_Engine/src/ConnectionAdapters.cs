/*
 * Lets an SGConnection stand in where an Azure or S3 connection is expected. Each adapter forwards
 * settings, account validity, account ID, cloud type and backup prefix to the wrapped connection.
 * The bucket is copied once in the constructor, so a later change to the wrapped connection's
 * bucket is not seen. The S3 adapter also fixes its own capability flags and adjusts cloud paths
 * for two-way transfers.
 */
using System;
using TorbeRo.Backup.Engine.Cloud.Connection;

internal class SGAzureConnectionAdapter : AzureConnection {
    private SGConnection sgConnection;

    public SGAzureConnectionAdapter(SGConnection connection) {
        this.sgConnection = connection;
        this.Bucket = connection.Bucket;
    }

    public override TorbeRo.Client.Options.Settings GetSettings() {
        return this.sgConnection.GetSettings();
    }

    public override bool IsCloudAccountValid() {
        return this.sgConnection.IsCloudAccountValid();
    }

    public override string AccountID {
        get {
            return this.sgConnection.AccountID;
        }
    }

    public override string CloudType {
        get {
            return this.sgConnection.CloudType;
        }
    }

    /// <summary>
    /// Maps onto the wrapped connection's default backup prefix, passing the flag through
    /// unchanged.
    /// </summary>
    public override string GetBackupPrefix(bool flag) {
        return this.sgConnection.GetDefaultBackupPrefix(flag);
    }
}

internal class SGS3ConnectionAdapter : S3BaseConnection {
    private SGConnection sgConnection;

    public SGS3ConnectionAdapter(SGConnection connection) {
        this.sgConnection = connection;
        this.Bucket = this.sgConnection.Bucket;
    }

    public override TorbeRo.Client.Options.Settings GetSettings() {
        return this.sgConnection.GetSettings();
    }

    public override bool IsCloudAccountValid() {
        return this.sgConnection.IsCloudAccountValid();
    }

    public override string AccountID {
        get {
            return this.sgConnection.AccountID;
        }
    }

    public override string CloudType {
        get {
            return this.sgConnection.CloudType;
        }
    }

    public override string GetBackupPrefix(bool flag) {
        return this.sgConnection.GetDefaultBackupPrefix(flag);
    }

    public override bool IsSupportRRS {
        get {
            // RRS and SSE are offered only when the wrapped connection's cloud type is Amazon S3
            // and the matching product flag allows it. Any other S3-style cloud gets false.
            return this.sgConnection.SGCloudTypeValue == TorbeRo.Base.CloudType.AmazonS3 && TorbeRo.Backup.Product.Resources.AllowRRS;
        }
    }

    public override bool IsSupportSSE {
        get {
            return this.sgConnection.SGCloudTypeValue == TorbeRo.Base.CloudType.AmazonS3 && TorbeRo.Backup.Product.Resources.AllowSSE;
        }
    }

    public override bool IsSupportAdvancedDifferential {
        get {
            return true;
        }
    }

    public override bool IsSupportSimpleDifferential {
        get {
            return true;
        }
    }

    public override bool IsSupportSignedUrl {
        get {
            return true;
        }
    }

    public override long SimpleDifferentialLimit {
        get {
            // 5 GiB: 5 × 1024³ = 5,368,709,120 bytes.
            return 5368709120L;
        }
    }

    public override FileRecord GetCloudPath(string path, DateTime modifyDate, bool firstFlag, bool secondFlag, string firstValue, string secondValue, TransferDirection direction = TransferDirection.Upload, byte[] data = null) {
        FileRecord record = base.GetCloudPath(path, modifyDate, firstFlag, secondFlag, firstValue, secondValue, direction, data);
        // Only a path built for TransferDirection.Both has its name rewritten through a stored
        // format string. Upload and download paths keep the name the base produced.
        if (direction == TransferDirection.Both) {
            record.Name = string.Format(Obfuscated.Strings.StringTable.bB(), record.Name);
        }
        return record;
    }
}
