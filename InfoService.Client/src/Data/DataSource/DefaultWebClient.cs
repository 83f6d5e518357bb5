/*
 * Each call creates and disposes its own WebClient, so no headers, cookies or other state carry
 * over from one request to the next.
 */
using System;
using System.Net;
using Sitecore.Diagnostics.Base;

namespace Sitecore.Diagnostics.InfoService.Client.Data.DataSource
{
  /// <summary>
  /// Downloads over System.Net.WebClient, so every failure arrives as a WebException.
  /// </summary>
  public class DefaultWebClient : IWebClient
  {
    public string DownloadStringValue(Uri uri)
    {
      Assert.ArgumentNotNull(uri, nameof(uri));

      using (var client = new WebClient())
      {
        return client.DownloadString(uri);
      }
    }

    public void DownloadFile(Uri uri, string outputFilePath)
    {
      Assert.ArgumentNotNull(uri, nameof(uri));
      Assert.ArgumentNotNullOrEmpty(outputFilePath, nameof(outputFilePath));

      using (var client = new WebClient())
      {
        // WebClient.DownloadFile creates or overwrites the file but not its folder.
        // RemoteDataSource creates that folder before it calls this method.
        client.DownloadFile(uri, outputFilePath);
      }
    }

    public byte[] DownloadBytes(Uri uri)
    {
      Assert.ArgumentNotNull(uri, nameof(uri));

      using (var client = new WebClient())
      {
        return client.DownloadData(uri);
      }
    }
  }
}
