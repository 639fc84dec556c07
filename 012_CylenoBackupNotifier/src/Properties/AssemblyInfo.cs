using System.Reflection;
using System.Runtime.InteropServices;

// HeaderInformer prints the title, version and copyright; PrerequisitesCheck compares the file version
// with the installed shell's.
[assembly: AssemblyTitle("Cyleno Backup & Replication Notifier")]
[assembly: AssemblyDescription("Records TorbeRo backup sessions in Cyleno Backup & Replication")]
[assembly: AssemblyProduct("Cyleno Backup & Replication Notifier")]
[assembly: AssemblyCopyright("© TorbeRo")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
