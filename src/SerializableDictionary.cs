using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Lets Unity serialize a Dictionary by copying its pairs into parallel keys and values arrays
/// before serialization and rebuilding the dictionary from those arrays afterwards.
/// </summary>
public abstract class SerializableDictionary<K, V> : ISerializationCallbackReceiver
{
    [SerializeField] K[] keys;
    [SerializeField] V[] values;
    public Dictionary<K, V> dictionary = default (Dictionary<K, V>);

    /// <summary>
    /// Plain new T() leaves dictionary null until deserialization, so New supplies the empty
    /// dictionary that OnBeforeSerialize needs.
    /// </summary>
    public static T New<T>() where T : SerializableDictionary<K, V>, new()
    {
        var d = new T();
        d.dictionary = new Dictionary<K, V>();
        return d;
    }

    public void OnAfterDeserialize()
    {
        var count = keys.Length;
        dictionary = new Dictionary<K, V>(count);
        for (var i = 0; i < count; ++i)
            dictionary[keys[i]] = values[i];
        // Clearing the arrays leaves dictionary as the only live copy until the next
        // OnBeforeSerialize.
        keys = null;
        values = null;
    }

    public void OnBeforeSerialize()
    {
        var count = dictionary.Count;
        keys = new K[count];
        values = new V[count];
        var i = 0;
        foreach (var kvp in dictionary)
        {
            keys[i] = kvp.Key;
            values[i] = kvp.Value;
            ++i;
        }
    }
}

// Concrete classes referenced by Unity asset files. These classes do not need to
// be specialized but they need to exist for the type to be serialized.
[Serializable] public class StringIntDictionary : SerializableDictionary<string, int> {}
[Serializable] public class GameObjectFloatDictionary : SerializableDictionary<GameObject, float> {}
[Serializable] public class EnLanguageStringDictionary : SerializableDictionary<enLanguage, string> {}
