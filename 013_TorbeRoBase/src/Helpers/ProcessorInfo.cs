using System;
using System.Reflection;
using System.Runtime.InteropServices;

/// <summary>
/// Facts about the machine's processor and Windows version for the console. Global, as one caller
/// file imports no TorbeRo.Base namespace. B tells whether Windows runs as a server (domain
/// controller or server product type); on another system it is false.
/// </summary>
public static class ProcessorInfo
{
    private const byte VER_NT_WORKSTATION = 1;

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    private struct OSVERSIONINFOEX
    {
        public int dwOSVersionInfoSize;
        public int dwMajorVersion;
        public int dwMinorVersion;
        public int dwBuildNumber;
        public int dwPlatformId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string szCSDVersion;
        public short wServicePackMajor;
        public short wServicePackMinor;
        public short wSuiteMask;
        public byte wProductType;
        public byte wReserved;
    }

    [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
    private static extern bool GetVersionEx(ref OSVERSIONINFOEX versionInfo);

    private static bool IsWindowsNT
    {
        get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
    }

    /// <summary>True on a Windows server (any product type other than workstation).</summary>
    public static bool B()
    {
        if (!IsWindowsNT)
            return false;
        try
        {
            OSVERSIONINFOEX info = new OSVERSIONINFOEX();
            info.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEX));
            if (!GetVersionEx(ref info))
                return false;
            return info.wProductType != VER_NT_WORKSTATION;
        }
        catch (DllNotFoundException)
        {
            return false;
        }
        catch (EntryPointNotFoundException)
        {
            return false;
        }
    }

    /// <summary>
    /// The architecture of the operating system (not of this process): a 32-bit process on 64-bit
    /// Windows gives Amd64 or IA64.
    /// </summary>
    public static ProcessorArchitecture GetArchitecture()
    {
        string name = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432");
        if (string.IsNullOrEmpty(name))
            name = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE");
        if (!string.IsNullOrEmpty(name))
        {
            switch (name.ToUpperInvariant())
            {
                case "AMD64":
                    return ProcessorArchitecture.Amd64;
                case "IA64":
                    return ProcessorArchitecture.IA64;
                case "X86":
                    return ProcessorArchitecture.X86;
                case "ARM":
                case "ARM64":
                    return ProcessorArchitecture.Arm;
            }
        }
        return Environment.Is64BitOperatingSystem ? ProcessorArchitecture.Amd64 : ProcessorArchitecture.X86;
    }

    /// <summary>
    /// True where the shadow copy service that system-image backup needs is there: Windows
    /// Vista / Server 2008 (NT 6.0) or later.
    /// </summary>
    public static bool IsVssSupported()
    {
        return IsWindowsNT && Environment.OSVersion.Version.Major >= 6;
    }
}
