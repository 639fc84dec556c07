using System;
using System.Collections.Generic;
using System.IO;

namespace Client.Tests
{
    /// <summary>npm azurite (Azure blob stand-in) on 127.0.0.1 and a free port, with an account of its own.</summary>
    public sealed class AzuriteServer : ServerProcess
    {
        public const string Account = "testaccount";
        /// <summary>
        /// A random key for each run: 16 random bytes in base64, given to azurite as "account:key".
        /// </summary>
        public static readonly string Key = Convert.ToBase64String(Guid.NewGuid().ToByteArray());
        private static readonly string Folder = Path.Combine(Path.GetTempPath(), "azurite-" + Guid.NewGuid().ToString("N"));

        public AzuriteServer()
            : base("azurite-blob", "--blobHost 127.0.0.1 --blobPort {port} --location " + Folder + " --skipApiVersionCheck --loose --silent",
                new Dictionary<string, string> { { "AZURITE_ACCOUNTS", Account + ":" + Key } })
        {
        }

        public override void Dispose()
        {
            base.Dispose();
            // Every instance shares this one static folder, which may not exist if azurite never
            // wrote to it.
            if (Directory.Exists(Folder))
            {
                Directory.Delete(Folder, true);
            }
        }
    }
}
