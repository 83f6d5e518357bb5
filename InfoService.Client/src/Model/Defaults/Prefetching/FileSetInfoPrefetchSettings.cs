using JetBrains.Annotations;
using Sitecore.Diagnostics.InfoService.Client.Prefetching;

namespace Sitecore.Diagnostics.InfoService.Client.Model.Defaults.Prefetching
{
  public class FileSetInfoPrefetchSettings
  {
    public bool Files { get; set; }

    /// <summary>
    /// Creates the prefetch settings for file set info based on the prefetch level.
    /// </summary>
    /// <param name="level">The prefetch level.</param>
    /// <returns>The prefetch settings for file set info based on the prefetch level.</returns>
    [NotNull]
    public static FileSetInfoPrefetchSettings FromLevel(PrefetchLevel level)
    {
      FileSetInfoPrefetchSettings settings = new FileSetInfoPrefetchSettings();
      // Only Full turns Files on; every lower level downloads no file set archive.
      if (level == PrefetchLevel.Full)
      {
        settings.Files = true;
      }
      return settings;
    }
  }
}
