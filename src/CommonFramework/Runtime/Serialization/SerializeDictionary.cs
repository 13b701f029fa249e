/*
 * Makes a Dictionary serializable by Unity: before serialization every pair is copied into two
 * parallel lists, and after deserialization the dictionary is rebuilt from those lists, index i of
 * keys pairing with index i of values.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace CommonFramework.Runtime.Serialization
{   
    [Serializable]
    public class SerializeDictionary<K, V>  : Dictionary<K, V>, ISerializationCallbackReceiver
    {
        [SerializeField, Obfuscation(Exclude = true)] private List<K> keys;

        [SerializeField, Obfuscation(Exclude = true)] private List<V> values;

        public void OnBeforeSerialize()
        {
            if (keys!=null)
            {
                keys.Clear();
            }
            else
            {
                keys = new List<K>();
            }
            if (values!=null)
            {
                values.Clear();
            }
            else
            {
                values = new List<V>();
            }
            
            foreach (var item in this)
            {
                keys.Add(item.Key);
                values.Add(item.Value);
            }
        }

        public void OnAfterDeserialize()
        {
            // When either list is missing or their lengths differ, the current contents are kept
            // as they are instead of being rebuilt.
            if (keys != null && values != null && keys.Count == values.Count)
            {
                Clear();
                for (var i = 0; i < keys.Count; i++)
                {
                    // A pair with a null key or value is dropped, so a null value stored in the
                    // dictionary does not survive a save and load.
                    if (keys[i] != null && values[i] != null)
                    {
                        // Add throws ArgumentException if the lists hold the same key twice.
                        Add(keys[i], values[i]);
                    }
                }
            }
        }
        
        public SerializeDictionary(IDictionary<K, V> dictionary = null)
        {
            keys = new List<K>();
            values = new List<V>();
            
            if (dictionary == null)
            {
                return;
            }
            
            foreach (var item in dictionary)
            {
                Add(item.Key, item.Value);
            }
        }
    } 
}
