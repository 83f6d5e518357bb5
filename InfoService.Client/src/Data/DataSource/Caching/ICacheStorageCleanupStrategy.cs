using JetBrains.Annotations;
using System.IO.Abstractions;

namespace Sitecore.Diagnostics.InfoService.Client.Data.DataSource.Caching
{
  /// <summary>
  /// Represents cached data cleanup strategy.
  /// </summary>
  public interface ICacheStorageCleanupStrategy
  {
    /// <summary>
    /// Runs the cache consistency verification.
    /// </summary>
    /// <param name="cacheRoot">The cache root.</param>
    /// <param name="fileSystem">The file system.</param>
    void RunCacheConsistencyVerification([NotNull] string cacheRoot, [NotNull] IFileSystem fileSystem);

    /// <summary>
    /// Runs the revision change cleanup routine.
    /// </summary>
    /// <param name="cacheRoot">The cache root.</param>
    /// <param name="newDataRevision">The new data revision.</param>
    /// <param name="previousWorkingRevision">The previous working revision.</param>
    /// <param name="fileSystem">The file system.</param>
    void RunRevisionChangeCleanup([NotNull] string cacheRoot, [NotNull] string newDataRevision, [CanBeNull] string previousWorkingRevision, [NotNull] IFileSystem fileSystem);
  }
}
