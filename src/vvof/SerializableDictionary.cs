namespace vvof {
    using System.Collections.Generic;

    /// <summary>
    /// A Dictionary that can be serialized.
    /// </summary>
    [System.Serializable]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue> {
    }
}
