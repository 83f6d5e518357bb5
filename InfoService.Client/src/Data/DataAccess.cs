/*
 * Pairs one data source with one serializer as an immutable IDataAccess, which the
 * DataAccessExtensions fetch methods read from and parse with.
 */
using JetBrains.Annotations;
using Sitecore.Diagnostics.Base;

namespace Sitecore.Diagnostics.InfoService.Client.Data
{
  public class DataAccess : IDataAccess
  {
    #region Public properties

    public DataSource.IDataSource DataSource { get; }

    public IDataSerializer Serializer { get; }
    
    #endregion

    [PublicAPI]
    public DataAccess([NotNull] DataSource.IDataSource dataSource, [NotNull] IDataSerializer serializer)
    {
      // Both are checked here, so the NotNull contract on the interface properties holds for every
      // instance.
      Assert.ArgumentNotNull(dataSource, nameof(dataSource));
      Assert.ArgumentNotNull(serializer, nameof(serializer));

      DataSource = dataSource;
      Serializer = serializer;
    }
  }
}
