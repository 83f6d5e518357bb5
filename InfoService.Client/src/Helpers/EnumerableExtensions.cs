/*
 * Sequence helpers that append one value to a sequence by wrapping it as a single-element
 * enumerable.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Sitecore.Diagnostics.Base;

namespace Sitecore.Diagnostics.InfoService.Client.Helpers
{
  public static class EnumerableExtensions
  {
    [NotNull]
    [Pure]
    public static IEnumerable<T> ConcatSingle<T>([NotNull] this IEnumerable<T> source, T value)
    {
      Assert.ArgumentNotNull(source, nameof(source));
      // The null check on source runs at call time, but the concatenation itself is deferred until
      // the result is enumerated.
      return source.Concat(value.ToEnumerable());
    }

    [NotNull]
    [Pure]
    public static IEnumerable<T> ToEnumerable<T>(this T source)
    {
      yield return source;
    }
  }
}
