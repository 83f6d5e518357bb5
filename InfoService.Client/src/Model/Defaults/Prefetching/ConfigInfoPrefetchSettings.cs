using JetBrains.Annotations;
using Sitecore.Diagnostics.InfoService.Client.Prefetching;

namespace Sitecore.Diagnostics.InfoService.Client.Model.Defaults.Prefetching
{
  public class ConfigInfoPrefetchSettings
  {
    public bool Configuration { get; set; }

    public bool ConfigurationNormalized { get; set; }

    public bool Files { get; set; }

    public bool ShowConfig { get; set; }

    public bool ShowConfigNormalized { get; set; }

    /// <summary>
    /// Creates the prefetch settings for configuration info based on the prefetch level.
    /// </summary>
    /// <param name="level">The prefetch level.</param>
    /// <returns>The prefetch settings for configuration info based on the prefetch level.</returns>
    [NotNull]
    public static ConfigInfoPrefetchSettings FromLevel(PrefetchLevel level)
    {
      ConfigInfoPrefetchSettings settings = new ConfigInfoPrefetchSettings();
      // Any other level leaves all flags false.
      switch (level)
      {
        case PrefetchLevel.MetadataAndBasicData:
          settings.EnableAllConfiguration();
          break;
        // Full adds Files on top of the four XML documents enabled at the basic level.
        case PrefetchLevel.Full:
          settings.Files = true;
          settings.EnableAllConfiguration();
          break;
      }
      return settings;
    }
  }

  public static class DistributionDefaultConfigsPrefetchSettingsExtensions
  {
    /// <summary>
    /// Sets the four XML document flags and leaves Files unchanged.
    /// </summary>
    public static void EnableAllConfiguration([NotNull] this ConfigInfoPrefetchSettings settings)
    {
      settings.ShowConfig = true;
      settings.ShowConfigNormalized = true;
      settings.Configuration = true;
      settings.ConfigurationNormalized = true;
    }
  }
}
