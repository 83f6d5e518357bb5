using System.Collections.Generic;
using JetBrains.Annotations;
using Sitecore.Diagnostics.InfoService.Client.Prefetching;
using Sitecore.Diagnostics.Objects;

namespace Sitecore.Diagnostics.InfoService.Client.Model
{
  /// <summary>
  /// Indicates a version of Sitecore product named XXXX.YY, such as 8.0
  /// </summary>
  public interface IProductVersion : IMajorMinorVersion, IRecursiveDataPrefetcher
  {
    /// <summary>
    /// Gets the collection of releases of this version.
    /// </summary>
    [NotNull]
    IReadOnlyDictionary<string, IRelease> Releases { get; }
  }
}
