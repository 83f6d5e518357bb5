using JetBrains.Annotations;
using System;
using System.IO.Abstractions;

namespace Sitecore.Diagnostics.InfoService.Client.Data.DataSource.Caching
{
  /// <summary>
  /// Represents basic data operations with the cache storage.
  /// </summary>
  public interface ICacheStore
  {
    /// <summary>
    /// Gets the file system.
    /// </summary>
    [NotNull]
    IFileSystem FileSystem { get; }

    /// <summary>
    /// Determines whether the specified URI is cacheable.
    /// </summary>
    /// <param name="uri">The URI.</param>
    /// <returns>
    ///   <c>true</c> if the specified URI is cacheable; otherwise, <c>false</c>.
    /// </returns>
    bool IsCacheableResource([NotNull] Uri uri);

    /// <summary>
    /// Gets the file path in the cache for the specified URI by computing it based on <paramref name="fileRevision">the file revision</paramref>.
    /// </summary>
    /// <param name="uri">The URI.</param>
    /// <param name="fileRevision">The file revision.</param>
    /// <returns>The file path in cache.</returns>
    [NotNull]
    string GetFilePathInCache([NotNull] Uri uri, [NotNull] string fileRevision);

    /// <summary>
    /// Gets the working data revision that matches remote data.
    /// </summary>
    /// <returns><c>null</c> if working data revision is not known</returns>
    [CanBeNull]
    string GetWorkingDataRevision();

    /// <summary>
    /// Sets the working data revision that matches remote data.
    /// </summary>
    /// <param name="dataRevision">The data revision.</param>
    void SetWorkingDataRevision([NotNull] string dataRevision);
  }
}
