/*
 * Holds the program's components in a dictionary keyed by each component's Id and is the container
 * they receive in their constructors. Registering a type creates it at once, so constructor side
 * effects such as logging, console output and event hooks happen in registration order. Components
 * find one another by type or Id, and Dispose calls Dispose on each one that implements
 * IDisposable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cyleno.Backup.Common;

namespace Cyleno.Backup.Notifier
{
    internal class Components : IComponents, IEnumerable<IComponent>, IDisposable
    {
        private readonly IDictionary<Guid, IComponent> _components = new Dictionary<Guid, IComponent>();

        public void Register(IEnumerable<Type> components)
        {
            Log.Message("[NOTIFIER] Creating components...");

            if (components == null)
            {
                throw new ArgumentNullException(@"components");
            }

            foreach (Type component in components)
            {
                Register(component);
            }
        }

        public void Register<T>() where T : class, IComponent
        {
            Register(typeof(T));
        }

        public void Register(Type component)
        {
            if (component == null)
            {
                throw new ArgumentNullException(@"component");
            }

            // The interface is matched by its simple name only.
            if (component.GetInterface(typeof(IComponent).Name) == null)
            {
                throw new ArgumentException(@"type");
            }

            // Each component type needs a public constructor with one argument that accepts this
            // container, as the shown components take IComponents.
            Register(Activator.CreateInstance(component, this) as IComponent);
        }

        public void Register(IComponent component)
        {
            if (component == null)
            {
                throw new ApplicationException();
            }

            // The shown components return a fixed Id per class, so registering the same type twice
            // throws here.
            if (_components.ContainsKey(component.Id))
            {
                throw new ArgumentException(@"type");
            }

            Log.Message("[NOTIFIER] Registering component (TypeName='{0}', Id='{1}')", component.GetType().Name, component.Id);
            
            _components.Add(component.Id, component);
        }

        public T Find<T>(Guid id) where T : class, IComponent
        {
            IComponent component;

            _components.TryGetValue(id, out component);

            return component as T;
        }

        /// <summary>
        /// Dictionary enumeration order is unspecified, so when several components match T, which
        /// one is returned is not defined; null when none match.
        /// </summary>
        public T Find<T>() where T : class
        {
            return _components.Values.OfType<T>().FirstOrDefault();
        }

        public void Clear()
        {
            _components.Clear();
        }

        public void Dispose()
        {
            Log.Message("[NOTIFIER] Disposing components...");

            // Components stay in the dictionary after disposal; Clear must be called separately to
            // drop them.
            foreach (IDisposable component in _components.Values.OfType<IDisposable>())
            {
                component.Dispose();
            }
        }

        public IEnumerator<IComponent> GetEnumerator()
        {
            return _components.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
