using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Sitecore.Diagnostics.InfoService.Client.Data.SerializationModels;
using Sitecore.Diagnostics.InfoService.Client.Prefetching;
using Sitecore.Diagnostics.Objects;

namespace Sitecore.Diagnostics.InfoService.Client.Model
{
  /// <summary>
  /// Indicates a Sitecore version name as XXXX.YY.ZZ[ rNN], such as 8.0.0 or 8.0.0.161127 r150145
  /// </summary>
  public interface IRelease : IRecursiveDataPrefetcher
  {
    /// <summary>
    /// Gets the name of the product such as "Sitecore Experience Platform" or "Sitecore XM Professional".
    /// </summary>
    [NotNull]
    string ProductName { get; }

    /// <summary>
    /// Gets the release date.
    /// </summary>
    DateTime Date { get; }

    /// <summary>
    /// Gets the default distribution information.
    /// </summary>
    [CanBeNull]
    IDistribution DefaultDistribution { get; }

    /// <summary>
    /// Gets the collection of distribution -> distribution info of Sitecore distributions.
    /// </summary>
    [NotNull]
    IReadOnlyDictionary<string, IDistribution> Distributions { get; }

    /// <summary>
    /// Gets the release tag.
    /// </summary>
    [NotNull]
    string Label { get; }

    /// <summary>
    /// Gets the version.
    /// </summary>
    [NotNull]
    ISitecoreVersion Version { get; }

    /// <summary>
    /// Checks whether this release version is compatible with another one.
    /// </summary>
    /// <param name="anotherRelease">The another release.</param>
    bool IsCompatible([NotNull] IRelease anotherRelease);
  }
}
