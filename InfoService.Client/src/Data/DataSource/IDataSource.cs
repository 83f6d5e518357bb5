using JetBrains.Annotations;
using System;

namespace Sitecore.Diagnostics.InfoService.Client.Data.DataSource
{
  /// <summary>
  /// Represents a source of the data
  /// </summary>
  public interface IDataSource
  {
    /// <summary>
    /// Fetches serialized data representation as a string from the service or its cache.
    /// </summary>
    /// <param name="uri">The URI.</param>
    /// <returns>The serialized data representation</returns>
    [NotNull]
    string FetchStringValue([NotNull] Uri uri);

    /// <summary>
    /// Downloads the specified data representation file and returns a token of the downloaded file.
    /// </summary>
    [NotNull]
    IFileToken DownloadFile([NotNull] Uri uri);

    /// <summary>
    /// Downloads the specified data representation file and saves it to the specified file path. Overwrites existing files.
    /// </summary>
    /// <param name="uri">The URI.</param>
    /// <param name="filePath">The file path.</param>
    void DownloadToFile([NotNull] Uri uri, [NotNull] string filePath);

    /// <summary>
    /// Touches the specified resource to destroy cache.
    /// </summary>
    /// <param name="uri">The URI.</param>
    void TouchResource([NotNull] Uri uri);
  }
}
