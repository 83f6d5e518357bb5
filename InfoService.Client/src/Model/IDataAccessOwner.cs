using JetBrains.Annotations;
using Sitecore.Diagnostics.InfoService.Client.Data;

namespace Sitecore.Diagnostics.InfoService.Client.Model
{
  /// <summary>
  /// Indicates a data access owner
  /// </summary>
  public interface IDataAccessOwner
  {
    /// <summary>
    /// Gets the data access.
    /// </summary>
    [NotNull]
    IDataAccess DataAccess { get; }
  }
}
