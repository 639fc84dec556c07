using System;
using System.Runtime.InteropServices;

[System.Runtime.InteropServices.ComVisible (false)]
internal class NativeMethods
{
	/// <summary>
	/// PreserveSig false turns a failing HRESULT into an exception and returns the interface
	/// itself.
	/// </summary>
	[DllImport ("ole32.dll", EntryPoint = "CoGetObject", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, ExactSpelling = true, PreserveSig = false)]
	[return: MarshalAs (UnmanagedType.Interface)]
	internal extern static object CoGetObject ([MarshalAs (UnmanagedType.LPWStr)] string pszName, [In] ref NativeState pbo, [In][MarshalAs (UnmanagedType.LPStruct)] Guid riid);

	[DllImport ("user32", EntryPoint = "SendMessage", CharSet = CharSet.Unicode)]
	public static extern System.IntPtr SendMessage (System.Runtime.InteropServices.HandleRef hWnd, uint Msg, System.IntPtr wParam, System.IntPtr lParam);

	/// <summary>
	/// Each icon handle this returns must be released with DestroyIcon.
	/// </summary>
	[DllImport ("Shell32", EntryPoint = "ExtractIconEx", CharSet = CharSet.Auto)]
	public extern static int ExtractIconEx (string lpszFile, int nIconIndex, IntPtr[] phiconLarge, IntPtr[] phiconSmall, int nIcons);

	/// <summary>
	/// SetLastError lets Marshal.GetLastWin32Error report why it failed.
	/// </summary>
	[DllImport ("user32.dll", EntryPoint = "DestroyIcon", SetLastError = true)]
	public static extern int DestroyIcon (System.IntPtr hIcon);

	public const int DefaultIconIndex = 6;
	public const uint ComErrorCode = 2147944122u;
	public const uint ShellMessageCode = 5644U;
}
