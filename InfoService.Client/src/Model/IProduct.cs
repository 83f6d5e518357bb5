using System.Collections.Generic;
using JetBrains.Annotations;
using Sitecore.Diagnostics.InfoService.Client.Prefetching;

namespace Sitecore.Diagnostics.InfoService.Client.Model
{
  /// <summary>
  /// Identifies a Sitecore product name, such as XM Professional or XP Scaled
  /// </summary>
  public interface IProduct : IRecursiveDataPrefetcher
  {
    /// <summary>
    /// Gets the name of the product such as "Sitecore Experience Platform" or "Sitecore XM Professional".
    /// </summary>
    [NotNull]
    string Name { get; }

    /// <summary>
    /// Gets generic metadata for all Sitecore releases.
    /// </summary>
    ProductMetadata Metadata { get; }

    /// <summary>
    /// Gets the collection of versions of this product.
    /// </summary>
    [NotNull]
    IReadOnlyDictionary<string, IProductVersion> Versions { get; }
  }
}
