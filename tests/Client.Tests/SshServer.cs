using System;
using System.IO;

namespace Client.Tests
{
    /// <summary>
    /// OpenSSH's sshd (SFTP stand-in) on 127.0.0.1 and a free port, with its own host key and a
    /// client key for the current user, all in a temporary folder.
    /// </summary>
    public sealed class SshServer : ServerProcess
    {
        public SshServer()
        {
            Folder = Path.Combine(Path.GetTempPath(), "sshd-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            // sshd refuses to start without its privilege separation directory.
            Directory.CreateDirectory("/run/sshd");
            Run("ssh-keygen", "-q -t ed25519 -N \"\" -f " + Path.Combine(Folder, "host"));
            // The client key is written in PEM format rather than ssh-keygen's newer default
            // format.
            Run("ssh-keygen", "-q -t rsa -b 2048 -m PEM -N \"\" -f " + ClientKey);
            File.Copy(ClientKey + ".pub", Path.Combine(Folder, "authorized_keys"));
            string config = Path.Combine(Folder, "sshd_config");
            // StrictModes is off because the temporary folder's permissions are not checked.
            // internal-sftp serves SFTP without an external binary. Only key logins are accepted.
            File.WriteAllText(config, string.Join("\n",
                "Port " + Port,
                "ListenAddress 127.0.0.1",
                "HostKey " + Path.Combine(Folder, "host"),
                "AuthorizedKeysFile " + Path.Combine(Folder, "authorized_keys"),
                "PidFile " + Path.Combine(Folder, "sshd.pid"),
                "PermitRootLogin prohibit-password",
                "PasswordAuthentication no",
                "StrictModes no",
                "UsePAM no",
                "Subsystem sftp internal-sftp",
                ""));
            // -D keeps sshd in the foreground, so the tracked process is the server itself. -e
            // sends its log to stderr, which the base class drains.
            Start("/usr/sbin/sshd", "-D -e -f " + config);
        }

        public string Folder { get; private set; }

        public string ClientKey
        {
            get { return Path.Combine(Folder, "client"); }
        }

        public override void Dispose()
        {
            // The server is stopped first, so its folder is no longer in use when it is deleted.
            base.Dispose();
            Directory.Delete(Folder, true);
        }
    }
}
