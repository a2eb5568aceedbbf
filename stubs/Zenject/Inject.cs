// Stand-in for Zenject: [Inject] on fields and properties, and a small container that binds
// instances by type and injects them into objects.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class InjectAttribute : Attribute
    {
    }

    public class DiContainer
    {
        private readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();

        public void BindInstance<T>(T instance)
        {
            _instances[typeof(T)] = instance;
        }

        /// <summary>
        /// Sets every [Inject] field and property, private ones and base classes' too.
        /// </summary>
        public void Inject(object target)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                foreach (var field in type.GetFields(flags))
                {
                    if (field.IsDefined(typeof(InjectAttribute)))
                        field.SetValue(target, Resolve(field.FieldType));
                }
                foreach (var property in type.GetProperties(flags))
                {
                    if (property.IsDefined(typeof(InjectAttribute)))
                        property.SetValue(target, Resolve(property.PropertyType));
                }
            }
        }

        /// <summary>
        /// Injects every MonoBehaviour on the object and its children.
        /// </summary>
        public void InjectGameObject(GameObject gameObject)
        {
            foreach (var behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>(true))
                Inject(behaviour);
        }

        private object Resolve(Type type)
        {
            if (_instances.TryGetValue(type, out object instance))
                return instance;
            throw new InvalidOperationException("Unable to resolve " + type.Name);
        }
    }
}
