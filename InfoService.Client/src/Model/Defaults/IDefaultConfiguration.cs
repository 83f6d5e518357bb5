using System;
using System.Xml;
using JetBrains.Annotations;
using Sitecore.Diagnostics.InfoService.Client.Prefetching;

namespace Sitecore.Diagnostics.InfoService.Client.Model.Defaults
{
  /// <summary>
  /// Represents default configuration file metadata
  /// </summary>
  public interface IDefaultConfiguration : IDataAccessOwner, IRecursiveDataPrefetcher
  {
    /// <summary>
    /// Gets the Sitecore.config document.
    /// </summary>
    [CanBeNull]
    XmlDocument Configuration { get; }

    /// <summary>
    /// Gets the Sitecore.config.normalized.xml document.
    /// </summary>
    [CanBeNull]
    XmlDocument ConfigurationNormalized { get; }

    /// <summary>
    /// Gets the download URI for the file set, used in this specific configuration.
    /// </summary>
    [CanBeNull]
    Uri FilesUrl { get; }

    /// <summary>
    /// Gets the Sitecore.show.config document.
    /// </summary>
    [CanBeNull]
    XmlDocument ShowConfig { get; }

    /// <summary>
    /// Gets the Sitecore.show.config.normalized.xml document.
    /// </summary>
    [CanBeNull]
    XmlDocument ShowConfigNormalized { get; }
  }
}
