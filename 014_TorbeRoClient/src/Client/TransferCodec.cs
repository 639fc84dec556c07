using System;
using System.IO;
using System.Text;
using TorbeRo.Base;
using TorbeRo.Base.Encryption;
using TorbeRo.Client.Options;

namespace TorbeRo.Client
{
    /// <summary>
    /// Header that the client writes before data it compressed or encrypted: magic, flags, the
    /// original size, the algorithm, the key size and the SHA-256 hash of the key (so that a wrong
    /// password is found before any data is read). Plain data is stored without a header.
    /// </summary>
    public class StoredDataHeader
    {
        public static readonly byte[] Magic = Encoding.ASCII.GetBytes("TRBDATA1");
        public const int Length = 8 + 1 + 8 + 1 + 4 + 32;

        public bool Compressed { get; set; }

        public bool Encrypted { get; set; }

        public long OriginalSize { get; set; }

        public EncryptionAlgorithm Algorithm { get; set; }

        /// <summary>Key size in bits.</summary>
        public int KeySize { get; set; }

        /// <summary>SHA-256 of the key (zeros when not encrypted).</summary>
        public byte[] KeyHash { get; set; }

        public byte[] ToBytes()
        {
            var bytes = new byte[Length];
            Buffer.BlockCopy(Magic, 0, bytes, 0, Magic.Length);
            bytes[8] = (byte)((Compressed ? 1 : 0) | (Encrypted ? 2 : 0));
            Buffer.BlockCopy(BitConverter.GetBytes(OriginalSize), 0, bytes, 9, 8);
            bytes[17] = (byte)Algorithm;
            Buffer.BlockCopy(BitConverter.GetBytes(KeySize), 0, bytes, 18, 4);
            if (KeyHash != null)
            {
                Buffer.BlockCopy(KeyHash, 0, bytes, 22, Math.Min(32, KeyHash.Length));
            }
            return bytes;
        }

        /// <summary>The header at the start of bytes, or null when there is none.</summary>
        public static StoredDataHeader Parse(byte[] bytes, int count)
        {
            if (count < Length)
            {
                return null;
            }
            for (int i = 0; i < Magic.Length; i++)
            {
                if (bytes[i] != Magic[i])
                {
                    return null;
                }
            }
            var hash = new byte[32];
            Buffer.BlockCopy(bytes, 22, hash, 0, 32);
            return new StoredDataHeader
            {
                KeyHash = hash,
                Compressed = (bytes[8] & 1) != 0,
                Encrypted = (bytes[8] & 2) != 0,
                OriginalSize = BitConverter.ToInt64(bytes, 9),
                Algorithm = (EncryptionAlgorithm)bytes[17],
                KeySize = BitConverter.ToInt32(bytes, 18)
            };
        }

        private static int ReadFully(Stream stream, byte[] buffer)
        {
            int total = 0;
            int read;
            while (total < buffer.Length && (read = stream.Read(buffer, total, buffer.Length - total)) > 0)
            {
                total += read;
            }
            return total;
        }

        /// <summary>The header of a stored file (a plain header for plain data).</summary>
        internal static StoredDataHeader Read(CloudFile2 file)
        {
            if (file.Server == null || !file.Exists())
            {
                return new StoredDataHeader();
            }
            using (Stream stream = file.Server.OpenRead(file.Path))
            {
                var buffer = new byte[Length];
                return Parse(buffer, ReadFully(stream, buffer)) ?? new StoredDataHeader();
            }
        }

        /// <summary>
        /// Reads the header from stored data. Returns the header (null for plain data) and, in
        /// rest, the data after it (for plain data, all of it).
        /// </summary>
        public static StoredDataHeader Read(Stream stored, out Stream rest)
        {
            var buffer = new byte[Length];
            int count = ReadFully(stored, buffer);
            StoredDataHeader header = Parse(buffer, count);
            if (header != null)
            {
                rest = stored;
                return header;
            }
            var prefix = new byte[count];
            Buffer.BlockCopy(buffer, 0, prefix, 0, count);
            rest = new PrefixedStream(prefix, stored);
            return null;
        }
    }

    /// <summary>
    /// How data is stored: an upload compresses and encrypts as AppConfiguration's advanced options
    /// say (with a StoredDataHeader in front); a download undoes what the header says, decrypting
    /// with the decryption password (or the encryption password).
    /// </summary>
    public static class TransferCodec
    {
        /// <summary>
        /// The data to store for source (whose length is sourceLength), or source itself when
        /// neither compression nor encryption is on. iv receives the IV of the encryption.
        /// </summary>
        public static Stream Encode(Stream source, long sourceLength, out byte[] iv)
        {
            iv = null;
            AdvancedOptions options = AppConfiguration.Instance.Options.AdvancedOptions;
            EncryptionSettings encryption = options.EncryptionSettings;
            bool encrypt = encryption != null && encryption.UseEncryption
                && encryption.Algorithm != EncryptionAlgorithm.None && encryption.Algorithm != EncryptionAlgorithm.NotEncrypted;
            if (!options.UseCompression && !encrypt)
            {
                return source;
            }
            var header = new StoredDataHeader
            {
                Compressed = options.UseCompression,
                Encrypted = encrypt,
                OriginalSize = sourceLength,
                Algorithm = encrypt ? encryption.Algorithm : EncryptionAlgorithm.NotEncrypted,
                KeySize = encrypt ? encryption.KeySize : 0,
                KeyHash = encrypt ? Crypto.ComputeHash(encryption.Key) : null
            };
            Stream data = source;
            if (options.UseCompression)
            {
                var temp = new FileStream(Path.GetTempFileName(), FileMode.Create, FileAccess.ReadWrite, FileShare.None, 81920, FileOptions.DeleteOnClose);
                var gzip = new CompressionStream(temp);
                source.CopyTo(gzip);
                gzip.Finish();
                temp.Position = 0;
                data = temp;
            }
            if (encrypt)
            {
                var encrypting = new EncryptingStream(data, encryption.Algorithm, encryption.Key, null, true, false);
                iv = encrypting.PublicIV;
                data = new OwningStream(encrypting, data);
            }
            return new PrefixedStream(header.ToBytes(), data);
        }

        /// <summary>The original data of stored data.</summary>
        public static Stream Decode(Stream stored)
        {
            Stream rest;
            StoredDataHeader header = StoredDataHeader.Read(stored, out rest);
            if (header == null)
            {
                return rest;
            }
            Stream data = rest;
            if (header.Encrypted)
            {
                AdvancedOptions options = AppConfiguration.Instance.Options.AdvancedOptions;
                string password = options.DecryptionPassword;
                if (password == null && options.EncryptionSettings != null)
                {
                    password = options.EncryptionSettings.Password;
                }
                if (string.IsNullOrEmpty(password))
                {
                    throw new InvalidKeyException("The data is encrypted and no password is given");
                }
                byte[] key = Crypto.DeriveKey(password, header.KeySize);
                if (!Crypto.HashEquals(Crypto.ComputeHash(key), header.KeyHash))
                {
                    throw new InvalidKeyException("The password does not match the one the data was encrypted with");
                }
                data = new OwningStream(new DecryptingStream(data, header.Algorithm, key, null, true), data);
            }
            if (header.Compressed)
            {
                data = new DecompressingStream(data);
            }
            return data;
        }
    }

    /// <summary>Reads prefix, then inner; disposes inner.</summary>
    internal sealed class PrefixedStream : Stream
    {
        private readonly byte[] prefix;
        private readonly Stream inner;
        private int offset;

        public PrefixedStream(byte[] prefix, Stream inner)
        {
            this.prefix = prefix;
            this.inner = inner;
        }

        public override int Read(byte[] buffer, int index, int count)
        {
            if (offset < prefix.Length)
            {
                int n = Math.Min(count, prefix.Length - offset);
                Buffer.BlockCopy(prefix, offset, buffer, index, n);
                offset += n;
                return n;
            }
            return inner.Read(buffer, index, count);
        }

        public override bool CanRead { get { return true; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return false; } }
        public override long Length { get { throw new NotSupportedException(); } }
        public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public override void Flush() { }
        public override long Seek(long o, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }
        public override void Write(byte[] buffer, int index, int count) { throw new NotSupportedException(); }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Reads outer; disposes outer, then what it came from (the stream under it, or the response or
    /// connection it is read over), so that stays open as long as the stream is read.
    /// </summary>
    internal sealed class OwningStream : Stream
    {
        private readonly Stream outer;
        private readonly IDisposable owned;
        private readonly long? length;

        /// <param name="length">What Length says; null for the length of outer.</param>
        public OwningStream(Stream outer, IDisposable owned, long? length = null)
        {
            this.outer = outer;
            this.owned = owned;
            this.length = length;
        }

        public override int Read(byte[] buffer, int index, int count) { return outer.Read(buffer, index, count); }
        public override bool CanRead { get { return true; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return false; } }
        public override long Length { get { return length ?? outer.Length; } }
        public override long Position { get { return outer.Position; } set { throw new NotSupportedException(); } }
        public override void Flush() { }
        public override long Seek(long o, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }
        public override void Write(byte[] buffer, int index, int count) { throw new NotSupportedException(); }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                outer.Dispose();
                owned.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
