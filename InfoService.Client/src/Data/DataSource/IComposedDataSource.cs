using JetBrains.Annotations;

namespace Sitecore.Diagnostics.InfoService.Client.Data.DataSource
{
  /// <summary>
  /// Indicates a composed data source
  /// </summary>
  public interface IComposedDataSource
  {
    /// <summary>
    /// Gets the original data source.
    /// </summary>
    [NotNull]
    IDataSource OriginalSource { get; }
  }
}
