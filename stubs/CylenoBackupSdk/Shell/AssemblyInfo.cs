// Stand-in for the host product's shell (see Program.cs): its file version is the installed
// product's shell version that the notifier compares with its own.
using System.Reflection;

[assembly: AssemblyTitle("Cyleno Backup Shell stand-in")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
