using System;
using System.Xml.Linq;

namespace Cyleno.Backup.Notifier
{
    /// <summary>
    /// Error information saver.
    /// </summary>
    internal static class ErrorInfoSaver
    {
        /// <summary>
        /// Saves error information.
        /// </summary>
        /// <param name="errorInfo">Error information.</param>
        /// <returns>XML text.</returns>
        /// <exception cref="System.ArgumentNullException">ErrorInfo is null.</exception>
        public static string Save(ErrorInfo errorInfo)
        {
            if (errorInfo == null)
            {
                throw new ArgumentNullException("errorInfo");
            }

            // The exception type goes in an attribute and the message in the text. XText escapes
            // markup characters in the message.
            XElement element = new XElement

            (

                "exception",

                new XAttribute("type", errorInfo.Type),

                new XText(errorInfo.Message)

            );

            // The element is written unformatted so the reply stays on one line.
            return element.ToString(SaveOptions.DisableFormatting);
        }
    }
}
