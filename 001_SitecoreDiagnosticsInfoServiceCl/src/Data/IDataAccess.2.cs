using Sitecore.Diagnostics.InfoService.Client.Data.DataSource;
using JetBrains.Annotations;

namespace Sitecore.Diagnostics.InfoService.Client.Data
{
  /// <summary>
  /// Decouple the information source and the format used
  /// </summary>
  public interface IDataAccess
  {
    /// <summary>
    /// Gets the source of the serialized data
    /// </summary>
    [NotNull]
    IDataSource DataSource { get; }

    /// <summary>
    /// Gets the serializer to be used by the access
    /// </summary>
    [NotNull]
    IDataSerializer Serializer { get; }
  }
}
