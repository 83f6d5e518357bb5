namespace Sitecore.Diagnostics.InfoService.Client.Model
{
  using System.Collections.Generic;
  using JetBrains.Annotations;
  using Base;
  using Prefetching;

  /// <summary>
  /// The repository that holds all the Sitecore products.
  /// </summary>
  public class Repository : IRepository
  {
    /// <summary>
    /// Gets the products data map.
    /// </summary>
    /// <value>
    /// The products.
    /// </value>
    public IReadOnlyDictionary<string, IProduct> Products { get; }

    /// <summary>
    /// Gets the products enumerable.
    /// </summary>
    /// <value>
    /// The products enumerable.
    /// </value>
    public IEnumerable<IProduct> ProductsEnumerable => Products.Values;

    /// <summary>
    /// Initializes a new instance of the <see cref="Repository"/> class.
    /// </summary>
    /// <param name="productMap">The product map.</param>
    /// <exception cref="System.ArgumentNullException">productMap</exception>
    public Repository([NotNull] IReadOnlyDictionary<string, IProduct> productMap)
    {
      // The map is kept by reference and becomes the client's Products; no copy is taken.
      Assert.ArgumentNotNull(productMap, nameof(productMap));

      Products = productMap;
    }

    /// <summary>
    /// Recursively prefetches all dependent data.
    /// </summary>
    /// <param name="settings">The fetch settings.</param>
    /// <exception cref="System.ArgumentNullException">settings</exception>
    public void PrefetchDataRecursively(PrefetchSettings settings)
    {
      Assert.ArgumentNotNull(settings, nameof(settings));

      // Prefetch visits each product in turn and stops at the first exception, leaving the
      // remaining products unfetched.
      foreach (var product in Products.Values)
      {
        product.PrefetchDataRecursively(settings);
      }
    }
  }
}
