using JetBrains.Annotations;
using Sitecore.Diagnostics.InfoService.Client.Prefetching;

namespace Sitecore.Diagnostics.InfoService.Client.Model.Defaults.Prefetching
{
  public class DatabaseInfoPrefetchSettings
  {
    public bool Items { get; set; }

    public bool ItemsData { get; set; }

    public bool ItemsDataEn { get; set; }

    public bool ItemsDataShared { get; set; }

    public bool ItemsTree { get; set; }

    public bool Schema { get; set; }

    public bool Script { get; set; }

    /// <summary>
    /// Creates the prefetch settings for database info based on the prefetch level.
    /// </summary>
    /// <param name="level">The prefetch level.</param>
    /// <returns>The prefetch settings for database info based on the prefetch level.</returns>
    [NotNull]
    public static DatabaseInfoPrefetchSettings FromLevel(PrefetchLevel level)
    {
      DatabaseInfoPrefetchSettings settings = new DatabaseInfoPrefetchSettings();
      // Any level not named below, including one that fetches no data, leaves every flag false.
      switch (level)
      {
        // The basic level fetches only Schema and Script; the items resources are fetched only at
        // Full.
        case PrefetchLevel.MetadataAndBasicData:
          settings.Schema = true;
          settings.Script = true;
          break;
        case PrefetchLevel.Full:
          settings.Items = true;
          settings.ItemsTree = true;
          settings.ItemsData = true;
          settings.ItemsDataEn = true;
          settings.ItemsDataShared = true;
          settings.Schema = true;
          settings.Script = true;
          break;
      }
      return settings;
    }
  }
}
