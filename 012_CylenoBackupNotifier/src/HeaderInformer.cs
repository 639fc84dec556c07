using System;
using System.Linq;
using System.Reflection;

namespace Cyleno.Backup.Notifier
{
    /// <summary>
    /// Information header writer.
    /// </summary>
    internal class HeaderInformer : IComponent
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HeaderInformer"/> class.
        /// </summary>
        /// <param name="components">Component collection.</param>
        /// <exception cref="System.ArgumentNullException">Components is null.</exception>
        public HeaderInformer(IComponents components)
        {
            if (components == null)
            {
                throw new ArgumentNullException("components");
            }

            Assembly executingAssembly = Assembly.GetExecutingAssembly();

            AssemblyName assemblyName = executingAssembly.GetName();

            // First() throws if the assembly carries no title attribute, so the constructor and
            // startup fail without one.
            AssemblyTitleAttribute assemblyTitle = executingAssembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false).OfType<AssemblyTitleAttribute>().First();

            AssemblyCopyrightAttribute assemblyCopyright = executingAssembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false).OfType<AssemblyCopyrightAttribute>().First();

            OutputAdapter output = components.Find<OutputAdapter>();

            // The header is written from the constructor, so it appears once, when the component
            // is created.
            output.WriteLine("{0} Version {1}", assemblyTitle.Title, assemblyName.Version);

            output.WriteLine("Copyright {0}", assemblyCopyright.Copyright.Replace("©", "(C)"));

            output.WriteLine();
        }

        #region IComponent Members

        /// <inheritdoc/>
        public Guid Id
        {
            get
            {
                // The identifier is fixed, so it must stay unique among the registered components.
                return new Guid("{D496B3E8-4A85-48F7-BF59-EAA1FC1ECE59}");
            }
        }

        #endregion
    }
}
