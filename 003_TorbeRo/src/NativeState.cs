using System;
using System.Runtime.InteropServices;

/// <summary>
/// Bind options passed to CoGetObject (the Windows BIND_OPTS3 layout); cbStruct holds the size of
/// the structure, hwnd the window that owns any prompt the binding shows.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct NativeState
{
	public uint cbStruct;
	public uint grfFlags;
	public uint grfMode;
	public uint dwTickCountDeadline;
	public uint dwTrackFlags;
	public uint dwClassContext;
	public uint locale;
	public IntPtr pServerInfo;
	public IntPtr hwnd;
}
