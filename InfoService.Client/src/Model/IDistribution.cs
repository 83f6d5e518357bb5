using System.Threading.Tasks;
using JetBrains.Annotations;
using Sitecore.Diagnostics.InfoService.Client.Model.Defaults;
using Sitecore.Diagnostics.InfoService.Client.Prefetching;
using Sitecore.Diagnostics.Net;
using Sitecore.Diagnostics.Objects;

namespace Sitecore.Diagnostics.InfoService.Client.Model
{
  /// <summary>
  /// Indicates a Sitecore software distribution
  /// </summary>
  public interface IDistribution : IDataAccessOwner, IRecursiveDataPrefetcher
  {
    /// <summary>
    /// Gets the defaults downloaded from the "*.defaults.json" for this distribution.
    /// </summary>
    [NotNull]
    IDistributionDefaults Defaults { get; }

    /// <summary>
    /// Gets the download identifiers
    /// </summary>
    [NotNull]
    [ItemNotNull]
    string[] Downloads { get; }

    /// <summary>
    /// Gets the name of distribution.
    /// </summary>
    [NotNull]
    string Name { get; }

    /// <summary>
    /// Downloads and unpacks everything necessary for Sitecore instance startup.
    /// Ensures that Sitecore installation won't request the network access once deployed.
    /// </summary>
    /// <param name="credentials">The credentials necessary to download the remote resources from the referenced file server.</param>
    [NotNull]
    DownloadInfo Download([NotNull] Credentials credentials);

    /// <summary>
    /// Downloads the asynchronous.
    /// </summary>
    /// <param name="credentials">The credentials necessary to download the remote resources from the referenced file server.</param>
    [NotNull]
    Task<DownloadInfo> DownloadAsync([NotNull] Credentials credentials);

    /// <summary>
    /// Gets the file names of Sitecore distribution.
    /// </summary>
    [NotNull]
    string[] FileNames { get; }
  }
}
