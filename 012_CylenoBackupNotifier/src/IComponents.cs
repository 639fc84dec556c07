using System;
using System.Collections.Generic;

namespace Cyleno.Backup.Notifier
{
    /// <summary>
    /// Component collection contract.
    /// </summary>
    internal interface IComponents : IEnumerable<IComponent>, IDisposable
    {
        /// <summary>
        /// Registers component types.
        /// </summary>
        /// <param name="components">Component types.</param>
        void Register(IEnumerable<System.Type> components);

        /// <summary>
        /// Registers component type.
        /// </summary>
        /// <typeparam name="T">Component type.</typeparam>
        void Register<T>() where T : class, IComponent;

        /// <summary>
        /// Registers component type.
        /// </summary>
        /// <param name="component">Component type.</param>
        void Register(System.Type component);

        /// <summary>
        /// Registers component.
        /// </summary>
        /// <param name="component">Component.</param>
        void Register(IComponent component);

        /// <summary>
        /// Finds service instance by type.
        /// </summary>
        /// <typeparam name="T">Service instance type.</typeparam>
        /// <param name="id">Component identifier.</param>
        /// <returns>Service instance.</returns>
        T Find<T>(Guid id) where T : class, IComponent;

        /// <summary>
        /// Finds service instance by type.
        /// </summary>
        /// <typeparam name="T">Service instance type.</typeparam>
        /// <returns>Component instance.</returns>
        T Find<T>() where T : class;

        /// <summary>
        /// Clears component collection.
        /// </summary>
        void Clear();
    }
}
