using System;
using System.Net;

namespace Sitecore.Diagnostics.InfoService.Client.Data.DataSource
{
  /// <summary>
  /// Stands in for the service in offline mode: every request fails as an unreachable service
  /// would, so the cache falls back to its working revision.
  /// </summary>
  public class OfflineDataSource : IDataSource
  {
    public string FetchStringValue(Uri uri) => throw MakeException(uri);

    public IFileToken DownloadFile(Uri uri) => throw MakeException(uri);

    public void DownloadToFile(Uri uri, string filePath) => throw MakeException(uri);

    public void TouchResource(Uri uri) => throw MakeException(uri);

    private static WebException MakeException(Uri uri)
    {
      return new WebException($"The service is not accessed in offline mode: {uri}");
    }
  }
}
