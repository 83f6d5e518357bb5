using System;
using JetBrains.Annotations;

namespace Sitecore.Diagnostics.InfoService.Client.Data.DataSource.Caching
{
  /// <summary>
  /// Represents a caching strategy - should tell what and when to cache from the remote service.
  /// </summary>
  public interface ICachingStrategy
  {
    /// <summary>
    /// Initializes this caching strategy instance with the specified dependencies.
    /// </summary>
    /// <param name="remoteDataSource">The remote data source.</param>
    /// <param name="cacheStore">The cache store.</param>
    void Initialize([NotNull] ICachingRemoteDataSource remoteDataSource, [NotNull] ICacheStore cacheStore);

    /// <summary>
    /// Determines whether the specified URI is cacheable.
    /// </summary>
    /// <param name="uri">The URI.</param>
    /// <returns>
    ///   <c>true</c> if the specified URI is cacheable; otherwise, <c>false</c>.
    /// </returns>
    bool IsCacheableResource([NotNull] Uri uri);

    /// <summary>
    /// Gets the cached file path. Can perform cache manipulations, if necessary.
    /// </summary>
    /// <param name="uri">The URI.</param>
    /// <returns>
    /// The cached file path.
    /// </returns>
    [NotNull]
    string CacheFileAndGetPathInCache([NotNull] Uri uri);
  }
}
