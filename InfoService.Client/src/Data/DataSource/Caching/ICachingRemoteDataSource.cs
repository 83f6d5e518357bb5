using JetBrains.Annotations;
using System;

namespace Sitecore.Diagnostics.InfoService.Client.Data.DataSource.Caching
{
  /// <summary>
  /// Represents a remote data source that can be used for caching.
  /// </summary>
  public interface ICachingRemoteDataSource
  {
    /// <summary>
    /// Downloads the contents of a URI directly into the target file (ignoring caching).
    /// </summary>
    /// <param name="uri">The URI.</param>
    /// <param name="targetPath">The target path.</param>
    void DownloadNonCachedFileTo([NotNull] Uri uri, [NotNull] string targetPath);

    /// <summary>
    /// Attempts to the get the current remote data revision (if it's supported).
    /// </summary>
    /// <returns><c>null</c> if remote revision is not supported or unavailable.</returns>
    [CanBeNull]
    string TryGetRemoteDataRevision();
  }
}
