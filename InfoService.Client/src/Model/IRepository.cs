using System.Collections.Generic;
using JetBrains.Annotations;
using Sitecore.Diagnostics.InfoService.Client.Prefetching;

namespace Sitecore.Diagnostics.InfoService.Client.Model
{
  /// <summary>
  /// Root of the hierarchy of Sitecore products
  /// </summary>
  /// <remarks>Note that repository dispenses the read-only state of its data</remarks>
  public interface IRepository : IRecursiveDataPrefetcher
  {
    /// <summary>
    /// Gets the collection of products with their names being keys.
    /// </summary>
    [NotNull]
    IReadOnlyDictionary<string, IProduct> Products { get; }
  }
}
