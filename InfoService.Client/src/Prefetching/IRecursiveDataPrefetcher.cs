using JetBrains.Annotations;

namespace Sitecore.Diagnostics.InfoService.Client.Prefetching
{
  /// <summary>
  /// Provides downloading behavior
  /// </summary>
  public interface IRecursiveDataPrefetcher
  {
    /// <summary>
    /// Pre-downloads all data recursively from the remote IService.
    /// </summary>
    /// <param name="settings">The prefetcher settings.</param>
    void PrefetchDataRecursively([NotNull] PrefetchSettings settings);
  }
}
