namespace Sitecore.Diagnostics.InfoService.Client.Data
{
  using JetBrains.Annotations;

  /// <summary>
  /// Provides access to file resources on the data server.
  /// </summary>
  public interface IDataAccess
  {
    /// <summary>
    /// Source of the raw string content.
    /// </summary>
    [NotNull]
    DataSource.IDataSource DataSource { get; }

    /// <summary>
    /// Parser for the content returned by DataSource.
    /// </summary>
    [NotNull]
    IDataSerializer Serializer { get; }
  }
}
