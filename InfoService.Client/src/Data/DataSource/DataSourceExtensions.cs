using System;
using System.IO.Abstractions;
using JetBrains.Annotations;

namespace Sitecore.Diagnostics.InfoService.Client.Data.DataSource
{
  internal static class DataSourceExtensions
  {
    /// <summary>
    /// Downloads into a new temp file that the returned token deletes; a failed download deletes it
    /// at once.
    /// </summary>
    [NotNull]
    internal static IFileToken DownloadToTempFile([NotNull] this IDataSource dataSource, [NotNull] Uri uri, [NotNull] IFileSystem fileSystem)
    {
      var token = new TempFileToken(fileSystem.Path.GetTempFileName(), fileSystem);
      try
      {
        dataSource.DownloadToFile(uri, token.FilePath);
      }
      catch
      {
        token.Dispose();
        throw;
      }

      return token;
    }
  }
}
