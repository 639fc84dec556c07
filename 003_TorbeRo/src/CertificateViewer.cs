/*
 * Shows an X509 certificate in the native Windows certificate dialog through
 * CryptUIDlgViewCertificate. ShowCertificate fills a CertificateViewInfo with the size,
 * certificate handle, title and flags, and leaves all other fields zero. A false return becomes a
 * Win32Exception unless the last error equals SUCCESS.
 */
using System;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.InteropServices;
using System.ComponentModel;

public static class CertificateViewer
{
    /// <summary>
    /// SetLastError=true lets Marshal.GetLastWin32Error in ShowCertificate read the error code this
    /// call leaves behind.
    /// </summary>
    [DllImport("CryptUI.dll", CharSet=CharSet.Auto, SetLastError=true)]
    static extern bool CryptUIDlgViewCertificate(
    ref CertificateViewInfo pCertViewInfo,
    ref bool pfPropertiesChanged);


    public const int DefaultViewFlags = 16;
    private const int SUCCESS = 1223;


    /// <summary>
    /// Field order and types define the layout marshalled to the native call, so reordering or
    /// retyping a field changes both that layout and Size.
    /// </summary>
    public struct CertificateViewInfo
    {
        public Int32 Size;
        public IntPtr ParentWindow;
        public Int32 Flags;
        [MarshalAs(UnmanagedType.LPWStr)]
        public String Title;
        public IntPtr CertContext;
        public IntPtr Purpose;
        public Int32 RetrievalFlags;
        public IntPtr ContextStore;
        public Boolean AllowExtraPages;
        public Int32 StartPage;
        public Int32 ReserveFlags;
        public Boolean EnableEditing;
        public Int32 ExtraFlags;
        public Int32 Purposes;
        public IntPtr PurposeList;
        public Int32 PageCount;
        public IntPtr PropertiesHandle;
        public Int32 ErrorFlags;
    }

    internal static void ShowCertificate(X509Certificate x509Certificate, string certTitle)
    {
        CertificateViewInfo struct1 = new CertificateViewInfo();
        // Size is taken from the marshalled layout and must be set before the call.
        struct1.Size = Marshal.SizeOf(struct1);
        struct1.CertContext = x509Certificate.Handle;
        struct1.Title = certTitle;
        struct1.Flags = DefaultViewFlags;
        struct1.ErrorFlags = 0;
        bool propChanged = false;
        if (!CryptUIDlgViewCertificate(ref struct1, ref propChanged))
        {
            int err = Marshal.GetLastWin32Error();
            // Only a failure whose error code differs from SUCCESS throws; a failure with that
            // code returns silently.
            if (err != SUCCESS)
                throw new Win32Exception(err);
        }
    }


}
