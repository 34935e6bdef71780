using System;
using System.Collections.Generic;

using Newtonsoft.Json;

namespace BrareVan.MelranexDrop.Entities
{
    /// <summary>
    /// Routes values to one listener per type, and lets JSON payloads be dispatched by the type's
    /// short name (Type.Name).
    /// </summary>
    internal class InternalEventNotifier
    {
        private readonly Dictionary<Type, Action<object>> _actions = new Dictionary<Type, Action<object>>();
        private readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();


        /// <summary>
        /// Adds a listener action for specific data type. Each type can only have one listener active at any given time.
        /// Adding one listener removes the previously registered one.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="action">Type T listener action</param>
        /// <returns>itself</returns>
        public InternalEventNotifier AddListener<T>(Action<T> action)
        {
            var type = typeof(T);
            _actions[type] = (obj) => action((T)obj);
            // Keyed by short name only, so two types with the same name in different namespaces
            // overwrite each other here.
            _types[type.Name] = type;
            return this;
        }

        /// <summary>
        /// Invokes the action if for given type has one associated.
        /// </summary>
        /// <typeparam name="T">Type of listener data</typeparam>
        /// <param name="value">Value to pass to listener</param>

        public void InternalCall<T>(T value)
        {
            // Without a listener the call returns quietly, even for null; null is rejected only
            // when a listener exists.
            if (!_actions.TryGetValue(typeof(T), out var act))
            {
                return;
            }

            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            act(value);
        }

        /// <summary>
        /// Invokes the action if for given type has one associated.
        /// </summary>
        /// <param name="typeName">The type name of the data type with which it is serialized with</param>
        /// <param name="jsonObject">The json serialized object which is to be deserialized with <see cref="typeName"/></param>
        /// <returns>true if found action listener and invoked; otherwise, false;</returns>
        public bool InternalCall(string typeName, string jsonObject)
        {
            if (!_types.TryGetValue(typeName, out var type))
            {
                // No type name registered with given name
                return false;
            }

            if (!_actions.TryGetValue(type, out var act))
            {
                // No listener associated with given type yet
                return false;
            }

            if (string.IsNullOrEmpty(jsonObject))
            {
                throw new ArgumentNullException(nameof(jsonObject));
            }

            object obj = JsonConvert.DeserializeObject(jsonObject, type);
            act(obj);
            return true;
        }
    }
}
