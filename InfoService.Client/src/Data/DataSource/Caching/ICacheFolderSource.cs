using System.Collections.Generic;
using JetBrains.Annotations;

namespace Sitecore.Diagnostics.InfoService.Client.Data.DataSource.Caching
{
  /// <summary>
  /// Represents source of the cache folders.
  /// </summary>
  public interface ICacheFolderSource
  {
    /// <summary>
    /// Gets list of available caches folders.
    /// </summary>
    [NotNull]
    [ItemNotNull]
    IEnumerable<string> CacheFolders { get; }

    /// <summary>
    /// Gets the writable cache folder. Must guarantee writability.
    /// </summary>
    [NotNull]
    string GetWritableCacheFolder();
  }
}
