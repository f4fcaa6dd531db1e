/*
 * Dictionary rebuilt after Unity deserialization from parallel key and value lists paired by
 * index.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
{
    [SerializeField]
    private List<TKey> _keys;
    [SerializeField]
    private List<TValue> _values;

    public void OnBeforeSerialize()
    {
    }

    public void OnAfterDeserialize()
    {
        this.Clear();

        // Pairing stops at the shorter list, e.g. 3 keys and 2 values give 2 entries; a duplicate
        // key makes Add throw.
        var count = Mathf.Min(_keys.Count, _values.Count);
        for (var i = 0; i < count; i++)
        {
            this.Add(_keys[i], _values[i]);
        }
    }
}
