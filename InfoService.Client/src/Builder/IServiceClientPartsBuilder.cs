using JetBrains.Annotations;
using Sitecore.Diagnostics.InfoService.Client.Data;
using Sitecore.Diagnostics.InfoService.Client.Model;

namespace Sitecore.Diagnostics.InfoService.Client.Builder
{
  /// <summary>
  /// The builder for IServiceClient instances
  /// </summary>
  public interface IServiceClientPartsBuilder
  {
    /// <summary>
    /// Builds a data access
    /// </summary>
    [NotNull]
    [Pure]
    IDataAccess BuildDataAccess();

    /// <summary>
    /// Builds a repository composer
    /// </summary>
    [NotNull]
    [Pure]
    IRepositoryComposer BuildRepositoryComposer();
  }
}
