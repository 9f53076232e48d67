using System;
using System.Collections.Generic;

namespace RaldeVel.RAM
{
    /// <summary>
    /// Registry of named instances shared by the parts of the program. An instance is looked up by its
    /// type and name; a concrete class that was never registered is created on the first request and
    /// kept, so later requests get the same object.
    /// </summary>
    public static class ObjectFactory
    {
        private static readonly Dictionary<string, object> instances = new Dictionary<string, object>();

        private static string Key(Type type, string name)
        {
            return type.FullName + "|" + name;
        }

        /// <summary>
        /// Returns the instance registered under the type and name; null when none is registered and the
        /// type can't be created (an interface, an abstract class, no public parameterless constructor).
        /// </summary>
        public static object CreateInstance(Type type, string name)
        {
            lock (instances)
            {
                object instance;
                if (instances.TryGetValue(Key(type, name), out instance))
                    return instance;
                if (type.IsInterface || type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null)
                    return null;
                instance = Activator.CreateInstance(type);
                instances[Key(type, name)] = instance;
                return instance;
            }
        }

        /// <summary>
        /// Registers an instance under the type and name; a second registration replaces the first.
        /// </summary>
        public static bool RegisterInstance(Type type, string name, object instance)
        {
            lock (instances)
            {
                instances[Key(type, name)] = instance;
                return true;
            }
        }
    }
}
