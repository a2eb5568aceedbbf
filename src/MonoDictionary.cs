/*
 * Indexes objects by type, keeping every object added under a type in insertion order. It also
 * groups objects by a tag string and then by exact type, with one object for each pair.
 * AddOrCreateValue appends to a type's list, and AddValuesThroughTag reads a tagged object's
 * components and keeps the first of each type for that key. Lookups give default or null for a
 * type or tag never added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MonoDictionary
{
    public Dictionary<System.Type, List<object>> dictionary = new Dictionary<System.Type, List<object>>();
    public Dictionary<string, Dictionary<Type, object>> tagsDictionary = new Dictionary<string, Dictionary<Type, object>>();

    /// <summary>
    /// Returns the an object through its type.
    /// </summary>
    public Key GetObjectOfType<Key>()
    {
        if (!this.dictionary.ContainsKey(typeof(Key)))
        {
            return default(Key);
        }
        // Returns the first object added for that type.
        return (Key)this.dictionary[typeof(Key)][0];
    }

    /// <summary>
    /// Returns a list of all objects with a certain type (This will fail for primitive types)
    /// </summary>
    public List<Key> GetObjectsOfType<Key>()
    {
        if (!this.dictionary.ContainsKey(typeof(Key)))
        {
            // Null, not an empty list, when the type was never added.
            return null;
        }
        // Builds a new list, so changing it leaves the stored list unchanged.
        return this.dictionary[typeof(Key)].Cast<Key>().ToList();
    }

    public Key GetObjectOfTypeWithTag<Key>(string tag)
    {
        if (!this.tagsDictionary.ContainsKey(tag))
        {
            return default(Key);
        }
        // A present tag without this type gives default, as a missing tag does.
        return this.tagsDictionary[tag].TryGetValue(typeof(Key), out object value) ? (Key)value : default(Key);
    }

    public void AddOrCreateValue(System.Type key, object obj)
    {
        if (this.dictionary.ContainsKey(key))
        {
            this.dictionary[key].Add(obj);
        }
        else
        {
            List<object> newList = new List<object> { obj };
            this.dictionary.Add(key, newList);
        }
    }

    public void AddValuesThroughTag(EntityTag entityTag)
    {
        // Only components on the tag's own GameObject are read, not its children's.
        Component[] components = entityTag.GetComponents<Component>();
        Dictionary<System.Type, object> componentsByType = null;
        if (!this.tagsDictionary.ContainsKey(entityTag.key))
        {
            componentsByType = new Dictionary<System.Type, object>();
            this.tagsDictionary.Add(entityTag.key, componentsByType);
        }
        else
        {
            // Two tags with the same key merge into one map.
            componentsByType = this.tagsDictionary[entityTag.key];
        }
        for (int i = 0; i < components.Length; i++)
        {
            // The first component of each type wins, unlike the type lists, which keep every
            // duplicate.
            if (!componentsByType.ContainsKey(components[i].GetType()))
                componentsByType.Add(components[i].GetType(), components[i]);
        }
    }
}
