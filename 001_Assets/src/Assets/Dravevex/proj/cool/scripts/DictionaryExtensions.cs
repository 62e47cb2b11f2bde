using System.Collections.Generic;

namespace Utils
{
    public static class DictionaryExtensions
    {
        // The value under the key, or the default when the key is missing.
        public static object GetValue(this Dictionary<string, object> dict, string key, object defaultValue = null)
        {
            object value;
            return dict.TryGetValue(key, out value) ? value : defaultValue;
        }
    }
}
