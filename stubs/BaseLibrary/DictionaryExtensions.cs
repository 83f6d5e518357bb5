// Stand-in for the maker's shared base library (not available here): the dictionary lookup that
// the catalogue client calls, written from its callers.
using System.Collections.Generic;

namespace Sitecore.Diagnostics.Base.Extensions.DictionaryExtensions
{
  public static class ReadOnlyDictionaryExtensions
  {
    /// <summary>
    /// Returns the value under the key, or the default value (null) when the key is absent.
    /// </summary>
    public static TValue TryGetValue<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> dictionary, TKey key)
    {
      return dictionary.TryGetValue(key, out var value) ? value : default(TValue);
    }
  }
}
