using System;
using System.Collections.Generic;
using TorbeRo.Client.Command;
using TorbeRo.Client.Command.CommandQueue;
using TorbeRo.Client.Options;

namespace TorbeRo.Client.Chunks
{
    /// <summary>A command that can tell which request it belongs to.</summary>
    public interface IItemReference
    {
        BaseCommandArgs GetKey();
    }

    /// <summary>A command of a request (GetKey gives the request).</summary>
    public abstract class ItemReference : BackupCommand, IItemReference
    {
        private static List<NetworkCredentialsSettings> networkShares = new List<NetworkCredentialsSettings>();

        protected ItemReference(CommandEventArgs args, CloudFile source)
            : base(args, source)
        {
        }

        public BaseCommandArgs GetKey()
        {
            return GetRequest();
        }

        /// <summary>Shares (with credentials) that commands connect to before they touch paths on them.</summary>
        public static void SetNetworkShares(List<NetworkCredentialsSettings> shares)
        {
            networkShares = shares ?? new List<NetworkCredentialsSettings>();
        }

        public static List<NetworkCredentialsSettings> GetNetworkShares()
        {
            return networkShares;
        }
    }

    /// <summary>The state a resumed upload needs: key derivation salt and IV of its encryption.</summary>
    public interface IContinueUploadState
    {
        byte[] GetKdfSalt();

        byte[] GetInitVector();
    }

    public class UploadCompletedEventArgs : EventArgs
    {
        public UploadCompletedEventArgs(string encryptionKey)
        {
            EncryptionKey = encryptionKey;
        }

        public string EncryptionKey { get; private set; }
    }

    /// <summary>An upload that reports its end (UploadCompleted) with the state needed to resume or read it.</summary>
    public abstract class ContinuableUpload : ItemReference, IContinueUploadState
    {
        private EventHandler<UploadCompletedEventArgs> uploadCompleted;

        protected ContinuableUpload(CommandEventArgs args, CloudFile source)
            : base(args, source)
        {
        }

        protected string EncryptionKey { get; set; }

        protected byte[] KdfSalt { get; set; }

        protected byte[] InitVector { get; set; }

        public void AddUploadCompleted(EventHandler<UploadCompletedEventArgs> handler)
        {
            uploadCompleted += handler;
        }

        public void RemoveUploadCompleted(EventHandler<UploadCompletedEventArgs> handler)
        {
            uploadCompleted -= handler;
        }

        public string GetEncryptionKey()
        {
            return EncryptionKey;
        }

        public byte[] GetKdfSalt()
        {
            return KdfSalt;
        }

        public byte[] GetInitVector()
        {
            return InitVector;
        }

        protected void OnUploadCompleted()
        {
            EventHandler<UploadCompletedEventArgs> handler = uploadCompleted;
            if (handler != null)
            {
                handler(this, new UploadCompletedEventArgs(EncryptionKey));
            }
        }
    }

    /// <summary>A multipart upload ended with parts missing.</summary>
    public class NotAllChunksUploadedException : Exception
    {
        public NotAllChunksUploadedException(string message)
            : base(message)
        {
        }
    }
}
