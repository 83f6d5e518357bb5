namespace Sitecore.Diagnostics.InfoService.Client.Model
{
  using System.Collections.Generic;
  using System.Diagnostics;
  using JetBrains.Annotations;
  using Base;
  using Prefetching;

  /// <summary>
  /// The Sitecore product descriptor
  /// </summary>
  [DebuggerDisplay("Name: {" + nameof(Name) + "}")]
  public class Product : IProduct
  {
    /// <summary>
    /// Gets the name.
    /// </summary>
    /// <value>
    /// The name.
    /// </value>
    public string Name { get; }

    /// <summary>
    /// Gets the metadata of the release. In theory, most release non-product-dependant data can be found here
    /// </summary>
    /// <value>
    /// The metadata.
    /// </value>
    public ProductMetadata Metadata { get; }

    /// <summary>
    /// Gets the versions of a particular product, such as 6.6.1 and 9.0
    /// </summary>
    /// <value>
    /// The versions.
    /// </value>
    public IReadOnlyDictionary<string, IProductVersion> Versions { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="Product"/> class.
    /// </summary>
    /// <param name="name">Name of the product.</param>
    /// <param name="versionMap">The version map.</param>
    /// <param name="metadata">The metadata.</param>
    /// <exception cref="System.ArgumentNullException">
    /// name
    /// or
    /// versionMap
    /// or
    /// metadata
    /// </exception>
    /// <exception cref="System.ArgumentException">name is null or empty</exception>
    public Product(
      [NotNull] string name, 
      [NotNull] IReadOnlyDictionary<string, IProductVersion> versionMap, 
      [NotNull] ProductMetadata metadata)
    {
      // An empty name is rejected as well as null, since the name serves as the product's key in
      // the repository map.
      Assert.ArgumentNotNullOrEmpty(name, nameof(name));
      Assert.ArgumentNotNull(versionMap, nameof(versionMap));
      Assert.ArgumentNotNull(metadata, nameof(metadata));

      Name = name;
      Versions = versionMap;
      Metadata = metadata;
    }

    /// <summary>
    /// Recursively fetches all the metadata.
    /// </summary>
    /// <param name="settings">The fetch settings.</param>
    /// <exception cref="System.ArgumentNullException">settings</exception>
    public void PrefetchDataRecursively(PrefetchSettings settings)
    {
      // Walks every version regardless of settings; each version decides from the settings what it
      // actually loads.
      Assert.ArgumentNotNull(settings, nameof(settings));

      // The version map is stored as given, not copied, so its contents are whatever the caller's
      // dictionary holds.
      foreach (var version in Versions.Values)
      {
        version.PrefetchDataRecursively(settings);
      }
    }
  }
}
