using JetBrains.Annotations;
using Sitecore.Diagnostics.InfoService.Client.Model;
using Sitecore.Diagnostics.InfoService.Client.Prefetching;
using System.Collections.Generic;

namespace Sitecore.Diagnostics.InfoService.Client
{
  /// <summary>
  /// Represents an API to access the Sitecore distributions info
  /// </summary>
  /// <remarks>
  /// Product --> ProductVersion --> Release ---> Distribution --> Download
  /// </remarks>
  public interface IServiceClient : IDataAccessOwner, IRecursiveDataPrefetcher
  {
    /// <summary>
    /// Gathers available products grouped by name.
    /// </summary>
    [NotNull]
    IReadOnlyDictionary<string, IProduct> Products { get; }
  }
}
