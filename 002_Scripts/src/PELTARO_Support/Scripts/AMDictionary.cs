/*
 * Collects named values of any type in one string-keyed dictionary and gives out copies of it,
 * either with the values as they are or with each value turned into text using the invariant
 * culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace PELTARO
{
    /// <summary>
    /// The parameters of an analytics event: names and values (strings, numbers).
    /// </summary>
    [Serializable]
    public class AMDictionary
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();

        public void Add(string key, object value)
        {
            // Indexer assignment, so adding a key twice replaces the earlier value instead of
            // throwing.
            dic[key] = value;
        }

        public Dictionary<string, object> GetDicCopy()
        {
            return new Dictionary<string, object>(dic);
        }

        public Dictionary<string, string> GetStringDicCopy()
        {
            Dictionary<string, string> copy = new Dictionary<string, string>();
            foreach (var pair in dic)
            {
                // The invariant culture writes 1.5 with a dot on any device locale, and a null
                // value becomes an empty string.
                copy.Add(pair.Key, Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
            }

            return copy;
        }
    }
}
