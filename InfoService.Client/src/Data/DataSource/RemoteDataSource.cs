/*
 * Reads resources from the service through an IWebClient. Strings come back directly, and files
 * are written to a path; DownloadFile wraps that path step in a temporary file through
 * DownloadToTempFile. Resolve is applied to every URI before the web client sees it.
 */
using System;
using System.IO.Abstractions;
using JetBrains.Annotations;
using Sitecore.Diagnostics.Base;

namespace Sitecore.Diagnostics.InfoService.Client.Data.DataSource
{
  /// <summary>
  /// Reads resources from the service; relative URIs are resolved against the service URI.
  /// </summary>
  public class RemoteDataSource : IDataSource
  {
    [NotNull]
    private Uri ServiceUri { get; }

    [NotNull]
    private IWebClient WebClient { get; }

    [NotNull]
    private IFileSystem FileSystem { get; }

    public RemoteDataSource([NotNull] Uri serviceUri, [NotNull] IWebClient webClient, [NotNull] IFileSystem fileSystem)
    {
      Assert.ArgumentNotNull(serviceUri, nameof(serviceUri));
      Assert.ArgumentNotNull(webClient, nameof(webClient));
      Assert.ArgumentNotNull(fileSystem, nameof(fileSystem));

      ServiceUri = serviceUri;
      WebClient = webClient;
      FileSystem = fileSystem;
    }

    public string FetchStringValue(Uri uri)
    {
      Assert.ArgumentNotNull(uri, nameof(uri));

      return WebClient.DownloadStringValue(Resolve(uri));
    }

    public IFileToken DownloadFile(Uri uri) => this.DownloadToTempFile(uri, FileSystem);

    public void DownloadToFile(Uri uri, string filePath)
    {
      Assert.ArgumentNotNull(uri, nameof(uri));
      Assert.ArgumentNotNullOrEmpty(filePath, nameof(filePath));

      // The folder is created first because the web client writes into the path without creating
      // folders. GetFullPath matters for a bare name such as "a.json": GetDirectoryName of the
      // bare name is empty, and CreateDirectory throws on an empty path.
      FileSystem.Directory.CreateDirectory(FileSystem.Path.GetDirectoryName(FileSystem.Path.GetFullPath(filePath)));
      WebClient.DownloadFile(Resolve(uri), filePath);
    }

    /// <summary>
    /// The service keeps no cache of its own, so there is nothing to warm.
    /// </summary>
    public void TouchResource(Uri uri)
    {
      Assert.ArgumentNotNull(uri, nameof(uri));
    }

    [NotNull]
    private Uri Resolve([NotNull] Uri uri)
    {
      return uri.IsAbsoluteUri ? uri : new Uri(ServiceUri, uri);
    }
  }
}
