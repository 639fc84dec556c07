using System;
using System.Runtime.InteropServices;
using System.Text;

// ReSharper disable InconsistentNaming

namespace Cyleno.Backup.Notifier
{
    /// <summary>
    /// Class using unmanaged code.
    /// </summary>
    internal static class Win32Native
    {
        /// <summary>
        /// MSI library name.
        /// </summary>
        public const string MSI_DLL = "msi.dll";

        #region HRESULT.

        /// <summary>
        /// Success returned by API.
        /// </summary>
        public const uint ERROR_SUCCESS = 0;

        /// <summary>
        /// More data error.
        /// </summary>
        public const uint ERROR_MORE_DATA = 234;

        /// <summary>
        /// No more items error.
        /// </summary>
        public const uint ERROR_NO_MORE_ITEMS = 259;

        /// <summary>
        /// The configuration data for this product is corrupt. Contact your support personnel.
        /// </summary>
        public const uint ERROR_BAD_CONFIGURATION = 1610;

        /// <summary>
        /// The property or function cannot be queried until after the UI is displayed or successfully executed.
        /// </summary>
        public const uint ERROR_FUNCTION_NOT_CALLED = 1626;

        #endregion

        #region Structures and Enumerations

        /// <summary>
        /// Possible states that a component can have.
        /// </summary>
        public enum INSTALLSTATE
        {
            /// <summary>
            /// Some of the formerly published verbs might still be valid if their components are advertised.
            /// </summary>
            INSTALLSTATE_NOTUSED = -7,

            /// <summary>
            /// The configuration is corrupt. 
            /// After fixing the problem, repeat the operation.
            /// </summary>
            INSTALLSTATE_BADCONFIG = -6,

            /// <summary>
            /// Some required values are missing or invalid. 
            /// After fixing the problem, repeat the operation.
            /// </summary>
            INSTALLSTATE_INCOMPLETE = -5,

            /// <summary>
            /// The source file of an advertised component or patch is not available. 
            /// Specify the location of the missing source file by reinstalling the application. 
            /// </summary>
            INSTALLSTATE_SOURCEABSENT = -4,

            /// <summary>
            /// The buffer is too small.
            /// </summary>
            INSTALLSTATE_MOREDATA = -3,

            /// <summary>
            /// This value is never returned. 
            /// To determine whether a feature is invalid, use a try-catch block around a method that performs feature validation. 
            /// The method will throw an InstallerException if a feature is invalid.
            /// </summary>
            INSTALLSTATE_INVALIDARG = -2,

            /// <summary>
            /// This value is never returned. 
            /// An InstallerException is always thrown instead to indicate an unrecognized error condition for the requested component. 
            /// For example, the installer service is not available.
            /// </summary>
            INSTALLSTATE_UNKNOWN = -1,

            /// <summary>
            /// The component or feature is broken.
            /// </summary>
            INSTALLSTATE_BROKEN = 0,

            /// <summary>
            /// The component or feature is advertised.
            /// </summary>
            INSTALLSTATE_ADVERTISED = INSTALLSTATE_BROKEN + 1, 

            /// <summary>
            /// The component or feature is absent.
            /// </summary>
            INSTALLSTATE_REMOVED = INSTALLSTATE_BROKEN + 1,

            /// <summary>
            /// The component or feature is absent.
            /// </summary>
            INSTALLSTATE_ABSENT = INSTALLSTATE_BROKEN + 2,

            /// <summary>
            /// The component or feature is installed locally.
            /// </summary>
            INSTALLSTATE_LOCAL = INSTALLSTATE_BROKEN + 3,

            /// <summary>
            /// The component or feature is installed to run from the source.
            /// </summary>
            INSTALLSTATE_SOURCE = INSTALLSTATE_BROKEN + 4,

            /// <summary>
            /// The installation state of either the feature or the component will be based on the user's default setting. 
            /// To determine the default installation state of a feature or a component, use ProductInfo.GetFeatureInfo and ComponentInfo.GetComponentInfo.
            /// </summary>
            INSTALLSTATE_DEFAULT = INSTALLSTATE_BROKEN + 5
        }

        #endregion

        #region Functions

        /// <summary>
        /// Enumerates the GUIDs of related applications present on the system.
        /// </summary>
        /// <param name="lpUpgradeCode">Specifies the upgrade code GUID of the applications being enumerated. This value cannot be null. The Windows Installer examines the registry of the computer to detect all applications with an UpgradeCode value that matches this GUID. For more information, see Upgrading Products.</param>
        /// <param name="dwReserved">Reserved. Must be 0.</param>
        /// <param name="iProductIndex">Specifies the index of the application being enumerated within the list of related applications. To begin an enumeration, use 0. MsiEnumRelatedProducts returns ERROR_NO_MORE_ITEMS if the index specified is greater than the number of products in the list.</param>
        /// <param name="lpProductBuf">Pointer to the buffer that receives the product GUID of an enumerated application.</param>
        /// <returns>The function can return these values.</returns>
        [DllImport(MSI_DLL, EntryPoint = "MsiEnumRelatedProductsW", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        public static extern UInt32 MsiEnumRelatedProductsW(

            [MarshalAs(UnmanagedType.LPWStr)] string lpUpgradeCode,

            UInt32 dwReserved, UInt32 iProductIndex,

            [MarshalAs(UnmanagedType.LPWStr)] StringBuilder lpProductBuf

        );

        /// <summary>
        /// Returns product information for products currently advertised or installed. This function can be used to get the advertised icon file path as well.
        /// </summary>
        /// <param name="szProduct">Pointer to a string that specifies the product code GUID of the product.</param>
        /// <param name="szProperty">Pointer to a null-terminated string that specifies the property value to be returned.</param>
        /// <param name="lpValueBuf">Pointer to a buffer that receives the requested product property information. If this parameter is null, the function writes zero (0) to pcchValueBuf and returns ERROR_SUCCESS.</param>
        /// <param name="pcchValueBuf">Pointer to a variable that, on input, specifies the size, in characters, of the buffer pointed to by lpValueBuf; on output, receives the number of characters written to the buffer not including the null-terminating character. If * pcchValueBuf is not large enough to hold the data, the function returns ERROR_MORE_DATA and stores the required size * in characters, excluding the null-terminating character, in the variable pointed to by pcchValueBuf. This parameter cannot be null.</param>
        /// <returns>The function returns one of the following values.</returns>
        [DllImport(MSI_DLL, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        public static extern UInt32 MsiGetProductInfoW(

            [MarshalAs(UnmanagedType.LPWStr)] string szProduct,

            [MarshalAs(UnmanagedType.LPWStr)] string szProperty,

            [Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder lpValueBuf,

            ref Int32 pcchValueBuf

        );

        /// <summary>
        /// Thus function returns the full path of a specified component to the calling application.
        /// </summary>
        /// <param name="product">Specifies a null-terminated product code GUID of a product that is being queried.</param>
        /// <param name="component">Specifies a null-terminated component ID GUID of a component that is being queried.</param>
        /// <param name="path">Pointer to a buffer that receives the path. You can specify NULL in path if you want to query the buffer size of path.</param>
        /// <param name="pathLength">Pointer to variable that specifies the number of bytes of the path buffer. After the function returns, the variable will contain the number of bytes that the application must provide, excluding null wchar_t terminator bytes.</param>
        /// <returns>The function returns one of the following values.</returns>
        [DllImport(MSI_DLL, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        public static extern int MsiGetComponentPathW(
            
            [MarshalAs(UnmanagedType.LPWStr)] string product,

            [MarshalAs(UnmanagedType.LPWStr)] string component,

            [MarshalAs(UnmanagedType.LPWStr)] StringBuilder path,

            ref UInt32 pathLength

        );

        #endregion
    }
}
