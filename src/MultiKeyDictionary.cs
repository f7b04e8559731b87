using System;
using System.Collections.Generic;

using Object = UnityEngine.Object;

#if UNITY_EDITOR
    using UnityEditor;
#endif

//##############################################################################################################################################################
// MULTI KEY DICTIONARY *******************************************************************************************************************************************
// A Dictionary with 3 linked values : key type1, key type 2 and Value

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
  //************************************************************************************************************************************************************
  // PUBLIC METHODS *********************************************************************************************************************************************
  public Dictionary<T2, T3> this[T1 key]
  {
    get
    {
      if (!this.ContainsKey(key))
      { this.Add(key, new Dictionary<T2, T3>()); }

      Dictionary<T2, T3> result;
      this.TryGetValue(key, out result);

      return result;
    }
  }

  // Checks if the MultiKeyDictionary contains these Keys as Keys
  public bool ContainsKey(T1 key1, T2 key2)
  {
    // Get the second Dictionary, if it exists
    Dictionary<T2, T3> value;
    this.TryGetValue(key1, out value);

    // If no second Dictionary exists, return false
    if (value == null)
    { return false; }

    // Otherwise return whether or not this native Dictionary contains key2
    else
    { return value.ContainsKey(key2); }
  }
}
