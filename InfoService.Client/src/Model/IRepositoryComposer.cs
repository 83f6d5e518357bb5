using JetBrains.Annotations;
using Sitecore.Diagnostics.InfoService.Client.Data;
using Sitecore.Diagnostics.InfoService.Client.Data.SerializationModels;

namespace Sitecore.Diagnostics.InfoService.Client.Model
{
  /// <summary>
  /// Composes a repository
  /// </summary>
  public interface IRepositoryComposer
  {
    /// <summary>
    /// Composes a repository.
    /// </summary>
    /// <param name="model">The model.</param>
    /// <param name="metadataMap">The metadata map.</param>
    /// <param name="compatibilityMap">The compatibility map.</param>
    /// <param name="dataAccess">The data access.</param>
    /// <returns>The repository instance.</returns>
    [NotNull]
    [Pure]
    IRepository CreateRepository([NotNull] RepositoryModel model, [NotNull] MetadataMapModel metadataMap, [NotNull] CompatibilityMapModel compatibilityMap, [NotNull] IDataAccess dataAccess);
  }
}
