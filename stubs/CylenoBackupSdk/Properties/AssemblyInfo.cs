// Stand-in for the host product's SDK (see StandInSettings.cs): assembly attributes.
using System.Reflection;

[assembly: AssemblyTitle("Cyleno Backup SDK stand-in")]
[assembly: AssemblyDescription("Stand-in for the host SDK that Cyleno.Backup.Notifier calls; not the real SDK")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
