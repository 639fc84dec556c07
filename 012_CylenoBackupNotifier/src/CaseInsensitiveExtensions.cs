using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Cyleno.Backup.Notifier
{
    /// <summary>
    /// Extension methods for supporting case insensitive search.
    /// </summary>
    public static class CaseInsensitiveExtensions
    {
        /// <summary>
        /// Selects element collection.
        /// </summary>
        /// <param name="container">Node container.</param>
        /// <param name="name">Element name.</param>
        /// <param name="ignoreCase">Ignore case?</param>
        /// <returns>Element collection.</returns>
        /// <exception cref="System.ArgumentNullException">Container is null -or- Name is null.</exception>
        public static IEnumerable<XElement> Elements(this XContainer container, XName name, bool ignoreCase)
        {
            // Without ignoreCase, this defers to the standard XContainer.Elements lookup.
            if (!ignoreCase)
            {
                return container.Elements(name);
            }

            // Only the local name is compared without case. The namespace must match exactly, so
            // "LogRecord" matches "logrecord" only in the same namespace.
            return container.Elements().Where

            (

                element =>

                element.Name.NamespaceName == name.NamespaceName &&

                string.Equals(element.Name.LocalName, name.LocalName, StringComparison.OrdinalIgnoreCase)

            );
        }

        /// <summary>
        /// Selects element.
        /// </summary>
        /// <param name="container">Node container.</param>
        /// <param name="name">Element name.</param>
        /// <param name="ignoreCase">Ignore case?</param>
        /// <returns>Element.</returns>
        /// <exception cref="System.ArgumentNullException">Container is null -or- Name is null.</exception>
        public static XElement Element(this XContainer container, XName name, bool ignoreCase)
        {
            // With several case variants present, the first in document order wins. The result is
            // null when none is present.
            return container.Elements(name, ignoreCase).FirstOrDefault();
        }

        /// <summary>
        /// Selects attribute collection.
        /// </summary>
        /// <param name="element">Element.</param>
        /// <param name="name">Attribute name.</param>
        /// <param name="ignoreCase">Ignore case?</param>
        /// <returns>Attribute collection.</returns>
        /// <exception cref="System.ArgumentNullException">Element is null -or- Name is null.</exception>
        public static IEnumerable<XAttribute> Attributes(this XElement element, XName name, bool ignoreCase)
        {
            // Case-sensitive lookup uses the standard XElement.Attributes.
            if (!ignoreCase)
            {
                return element.Attributes(name);
            }

            // Attribute namespaces are compared exactly, and local names ordinally without case.
            return element.Attributes().Where

            (

                attr =>

                attr.Name.NamespaceName == name.NamespaceName &&

                string.Equals(attr.Name.LocalName, name.LocalName, StringComparison.OrdinalIgnoreCase)

            );
        }

        /// <summary>
        /// Selects attribute.
        /// </summary>
        /// <param name="element">Element.</param>
        /// <param name="name">Attribute name.</param>
        /// <param name="ignoreCase">Ignore case?</param>
        /// <returns>Attribute.</returns>
        /// <exception cref="System.ArgumentNullException">Element is null -or- Name is null</exception>
        public static XAttribute Attribute(this XElement element, XName name, bool ignoreCase)
        {
            // The result is null when no attribute matches, which lets a nullable cast yield null.
            return element.Attributes(name, ignoreCase).FirstOrDefault();
        }
    }
}
