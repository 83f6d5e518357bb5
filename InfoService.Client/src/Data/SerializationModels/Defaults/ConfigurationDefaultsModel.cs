using System;
using JetBrains.Annotations;

namespace Sitecore.Diagnostics.InfoService.Client.Data.SerializationModels.Defaults
{
  /// <summary>
  /// Locations of a distribution's configuration file set and of its four XML documents; each may
  /// be absent.
  /// </summary>
  public class ConfigurationDefaultsModel
  {
    [CanBeNull]
    public Uri FilesUrl { get; set; }

    [CanBeNull]
    public Uri ShowConfigUrl { get; set; }

    [CanBeNull]
    public Uri ShowConfigNormalizedUrl { get; set; }

    [CanBeNull]
    public Uri WebConfigResultUrl { get; set; }

    [CanBeNull]
    public Uri WebConfigResultNormalizedUrl { get; set; }
  }
}
