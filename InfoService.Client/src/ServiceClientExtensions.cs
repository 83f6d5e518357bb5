namespace Sitecore.Diagnostics.InfoService.Client
{
  using System.Collections.Generic;
  using JetBrains.Annotations;
  using Model;
  using Base;
  using Base.Extensions.DictionaryExtensions;
  using Objects;
  using System.Linq;

  /// <summary>
  /// The set of utility extensions for <see cref="IServiceClient"/> provider.
  /// </summary>
  public static class ServiceClientExtensions
  {
    /// <summary>
    /// Gets the product with specified name.
    /// </summary>
    /// <param name="client">The client.</param>
    /// <param name="productName">Name of the product.</param>
    /// <returns>
    ///   The <see cref="IProduct" />.
    /// </returns>
    [NotNull]
    [Pure]
    public static IProduct GetProduct([NotNull] this IServiceClient client, [NotNull] string productName)
    {
      Assert.ArgumentNotNull(client, "client");
      Assert.ArgumentNotNullOrEmpty(productName, "productName");

      // The dictionary indexer throws KeyNotFoundException for an unknown name rather than
      // returning null.
      return client.Products[productName];
    }

    /// <summary>
    /// Gets all the products available.
    /// </summary>
    /// <param name="client">The client.</param>
    /// <returns>
    ///   The <see cref="IEnumerable{String}" />.
    /// </returns>
    [NotNull]
    [Pure]
    public static IEnumerable<string> GetProductNames([NotNull] this IServiceClient client)
    {
      Assert.ArgumentNotNull(client, "client");

      // Returns the live key collection of the products map, so enumerating it may trigger the
      // repository download on a ServiceClient.
      return client.Products.Keys;
    }

    /// <summary>
    /// Gets the release names.
    /// </summary>
    /// <param name="client">The client.</param>
    /// <param name="productName">Name of the product.</param>
    /// <returns>
    ///   The <see cref="IEnumerable{String}" />.
    /// </returns>
    [NotNull]
    [Pure]
    public static IEnumerable<string> GetReleaseNames([NotNull] this IServiceClient client, [NotNull] string productName)
    {
      Assert.ArgumentNotNull(client, "client");
      Assert.ArgumentNotNullOrEmpty(productName, "productName");

      // Flattens every release of every version into one sequence of version strings, one entry
      // per release.
      return client.GetProduct(productName).Versions.Values.SelectMany(v => v.Releases.Values, (version, release) => release.Version.ToString());
    }

    /// <summary>
    /// Gets the versions.
    /// </summary>
    /// <param name="client">The client.</param>
    /// <param name="productName">Name of the product.</param>
    /// <returns>
    ///   The <see cref="IEnumerable{IProductVersion}" />.
    /// </returns>
    [NotNull]
    [Pure]
    public static IEnumerable<IProductVersion> GetVersions([NotNull] this IServiceClient client, [NotNull] string productName)
    {
      Assert.ArgumentNotNull(client, "client");
      Assert.ArgumentNotNullOrEmpty(productName, "productName");

      return client.GetProduct(productName).Versions.Values;
    }

    /// <summary>
    /// Gets the release by version.
    /// </summary>
    /// <param name="client">The client.</param>
    /// <param name="productName">Name of the product.</param>
    /// <param name="version">The version.</param>
    /// <param name="revision">The revision.</param>
    /// <returns>The <see cref="IRelease"/>.</returns>
    /// <exception cref="System.ArgumentNullException">
    /// client
    /// or
    /// productName
    /// </exception>
    [Pure]
    [NotNull]
    public static IRelease GetRelease(this IServiceClient client, string productName, string version, string revision)
    {
      // GetProduct already throws for an unknown product, so the null assert below only guards
      // against a map holding a null value.
      var product = client.GetProduct(productName);
      Assert.IsNotNull(product, string.Format("Cannot locate {0} in {1}", productName, nameof(IServiceClient)));

      // Version and revision are exact dictionary keys here; no normalisation of the strings is
      // done.
      var productVersion = product.Versions.TryGetValue(version);
      Assert.IsNotNull(productVersion, string.Format("Cannot locate {0}/{1} in {2}", productName, version, nameof(IServiceClient)));

      var result = productVersion.Releases.TryGetValue(revision);
      Assert.IsNotNull(result, string.Format("Cannot locate {0}/{1} rev. {2} in {3}", productName, version, revision, nameof(IServiceClient)));

      return result;
    }

    /// <summary>
    /// Gets the release by sitecore version.
    /// </summary>
    /// <param name="client">The client.</param>
    /// <param name="productName">Name of the product.</param>
    /// <param name="releaseVersion">The release version.</param>
    /// <returns>The <see cref="IRelease"/>.</returns>
    [Pure]
    [NotNull]
    public static IRelease GetRelease(this IServiceClient client, string productName, ISitecoreVersion releaseVersion)
    {
      var product = client.GetProduct(productName);
      Assert.IsNotNull(product, string.Format("Cannot locate {0} in {1}", productName, nameof(IServiceClient)));

      // Versions may be keyed by two segments or by three with a trailing zero, so both forms are
      // tried, e.g. "8.2" and then "8.2.0".
      var majorMinor = releaseVersion.MajorMinor;
      var version = product.Versions.TryGetValue(majorMinor);
      if (version == null)
      {
        var threeSegmentVersion = majorMinor + ".0";
        version = product.Versions.TryGetValue(threeSegmentVersion);
        Assert.IsNotNull(version, string.Format("Cannot locate {0}/{1} in {2}", productName, majorMinor, nameof(IServiceClient)));
      }

      var update = releaseVersion.Update;

      // we call it "strict" version, because the version actualy has 5 segments, and in a first two of them not the exact version could be matched.
      var strictRelease = version.Releases.Values.FirstOrDefault(x => x.Version.Update == update);
      Assert.IsNotNull(strictRelease, string.Format("Cannot locate {0}/{1} Update-{2} in {3}", productName, majorMinor, update, nameof(IServiceClient)));
      return strictRelease;
    }
  }
}
