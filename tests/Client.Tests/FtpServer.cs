using System;
using System.IO;

namespace Client.Tests
{
    /// <summary>
    /// vsftpd (FTP stand-in) on 127.0.0.1 and a free port: anonymous login, with write access to
    /// Root + "/pub", all in a temporary folder.
    /// </summary>
    public sealed class FtpServer : ServerProcess
    {
        public FtpServer()
        {
            Folder = Path.Combine(Path.GetTempPath(), "vsftpd-" + Guid.NewGuid().ToString("N"));
            Root = Path.Combine(Folder, "root");
            Directory.CreateDirectory(Path.Combine(Root, "pub"));
            // vsftpd will not start unless the secure_chroot_dir it is given exists.
            Directory.CreateDirectory("/var/run/vsftpd/empty");
            // The anonymous ftp user must be able to enter Folder and Root. Of these folders only
            // pub is handed to that user for writing.
            Run("chmod", "755 " + Folder + " " + Root);
            Run("chown", "ftp " + Path.Combine(Root, "pub"));
            string config = Path.Combine(Folder, "vsftpd.conf");
            // The trailing empty string ends the file with a newline. background=NO keeps vsftpd
            // in the started process, and pasv_address makes passive replies point at the loopback
            // address.
            File.WriteAllText(config, string.Join("\n",
                "listen=YES",
                "listen_address=127.0.0.1",
                "listen_port=" + Port,
                "background=NO",
                "anonymous_enable=YES",
                "no_anon_password=YES",
                "local_enable=NO",
                "write_enable=YES",
                "anon_upload_enable=YES",
                "anon_mkdir_write_enable=YES",
                "anon_other_write_enable=YES",
                "anon_world_readable_only=NO",
                "anon_umask=022",
                "anon_root=" + Root,
                "pasv_enable=YES",
                "pasv_address=127.0.0.1",
                "secure_chroot_dir=/var/run/vsftpd/empty",
                "seccomp_sandbox=NO",
                "isolate=NO",
                "isolate_network=NO",
                "xferlog_enable=NO",
                ""));
            // The only argument is the config file path.
            Start("/usr/sbin/vsftpd", config);
        }

        public string Folder { get; private set; }

        /// <summary>The folder the anonymous user sees as "/".</summary>
        public string Root { get; private set; }

        public override void Dispose()
        {
            // The server is stopped first, then its folders are deleted.
            base.Dispose();
            Directory.Delete(Folder, true);
        }
    }
}
