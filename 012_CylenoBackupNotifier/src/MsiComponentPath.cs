/*
 * Looks up the installed path of a Windows Installer component for one product code through
 * MsiGetComponentPathW, growing the buffer until the path fits. The indexer returns the path only
 * when the component is installed locally or run from source; every other state, including
 * disabled, absent source, invalid argument and unknown product or component, becomes an
 * exception.
 */
using System;
using System.Text;
using Cyleno.Backup.Common;

namespace Cyleno.Backup.Notifier
{
    internal class MsiComponentPath
    {
        private readonly string _productCode;

        public MsiComponentPath(string productCode)
        {
            if (string.IsNullOrWhiteSpace(productCode))
            {
                throw new ArgumentNullException(@"productCode");
            }

            _productCode = productCode;
        }

        public string this[string componentName]
        {
            get
            {
                if (string.IsNullOrWhiteSpace(componentName))
                {
                    throw new ArgumentNullException(@"componentName");
                }

                // The first call allows 256 characters; each INSTALLSTATE_MOREDATA doubles the
                // capacity, e.g. 256, then 512, then 1024, until the path fits.
                StringBuilder path = new StringBuilder(256);

                uint pathLength;
                Win32Native.INSTALLSTATE state;

                // The loop only ends by returning a path or throwing.
                do
                {
                    // The call overwrites pathLength with the length it needs, so it is reset to
                    // the current capacity before every attempt.
                    pathLength = (uint) path.Capacity;

                    state = (Win32Native.INSTALLSTATE) Win32Native.MsiGetComponentPathW(_productCode, componentName, path, ref pathLength);

                    switch (state)
                    {
                        case Win32Native.INSTALLSTATE.INSTALLSTATE_NOTUSED:
                            throw new RuntimeException(@"[TBD]The component '{0}' being requested is disabled on the computer.", componentName);
                        case Win32Native.INSTALLSTATE.INSTALLSTATE_SOURCEABSENT:
                            throw new RuntimeException(@"[TBD]The component source for '{0}' is inaccessible.", componentName);
                        case Win32Native.INSTALLSTATE.INSTALLSTATE_MOREDATA:
                            path.Capacity *= 2;
                            break;
                        case Win32Native.INSTALLSTATE.INSTALLSTATE_INVALIDARG:
                            throw new ArgumentException();
                        case Win32Native.INSTALLSTATE.INSTALLSTATE_SOURCE:
                        case Win32Native.INSTALLSTATE.INSTALLSTATE_LOCAL:
                            return path.ToString();
                        case Win32Native.INSTALLSTATE.INSTALLSTATE_UNKNOWN:
                            throw new RuntimeException(@"[TBD]The product code '{0}' or component name '{1}' is unknown.", _productCode, componentName);
                        default:
                            throw new RuntimeException(@"[TBD]Cannot get component path for product code '{0}' and component name '{1}' (error={2})", _productCode, componentName, state);
                    }
                } while (true);
            }
        }
    }
}
