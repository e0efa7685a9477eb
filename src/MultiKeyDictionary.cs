/*
 * Two-level dictionary. The indexer adds an empty inner dictionary for a missing outer key, and
 * the two-key ContainsKey checks both levels without adding anything.
 */
using System.Collections.Generic;

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>> {

  public new Dictionary<T2, T3> this[T1 key] {
    get {
      if (!ContainsKey(key)) {
        Add(key, new Dictionary<T2, T3>());
      }
      Dictionary<T2, T3> tmpValue;
      TryGetValue(key, out tmpValue);
      return tmpValue;
    }
  }

  public bool ContainsKey(T1 key1, T2 key2) {
    Dictionary<T2, T3> tmpValue;
    TryGetValue(key1, out tmpValue);
    if (tmpValue == null) {
      return false;
    }
    return tmpValue.ContainsKey(key2);
  }
}
