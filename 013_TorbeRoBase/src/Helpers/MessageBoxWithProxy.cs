using System;
using System.Net;
using System.Windows.Forms;

namespace TorbeRo.Base
{
    /// <summary>
    /// The error box for a failed web request: the message, and below it the proxy that requests
    /// go through when the system has one set, so the user can tell whether the proxy is at fault.
    /// </summary>
    public static class MessageBoxWithProxy
    {
        public static DialogResult Show(string message)
        {
            string text = message;
            string proxy = GetSystemProxy();
            if (proxy != null)
                text = message + Environment.NewLine + Environment.NewLine + "Proxy: " + proxy;
            return MessageBox.Show(text, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>The address of the system proxy for web requests, or null when they go direct.</summary>
        private static string GetSystemProxy()
        {
            try
            {
                IWebProxy proxy = WebRequest.DefaultWebProxy;
                if (proxy == null)
                    return null;
                Uri probe = new Uri("http://www.example.com/");
                if (proxy.IsBypassed(probe))
                    return null;
                Uri address = proxy.GetProxy(probe);
                return address == null || address == probe ? null : address.GetLeftPart(UriPartial.Authority);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
