namespace Sitecore.Diagnostics.InfoService.Client.Prefetching
{
  /// <summary>
  /// Describes the level of detail for repository pre-fetch.
  /// </summary>
  public enum PrefetchLevel
  {
    /// <summary>
    /// Download only metadata (repository structure).
    /// </summary>
    MetadataOnly,

    /// <summary>
    /// Download metadata (repository structure) as well as first-level objects (databaseinfo objects).
    /// </summary>
    MetadataAndBasicData,

    /// <summary>
    /// Unconditionally download the entire repository with all its nested objects.
    /// </summary>
    Full
  }
}
