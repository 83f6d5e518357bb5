using System;
using JetBrains.Annotations;

namespace Sitecore.Diagnostics.InfoService.Client.Data.DataSource
{
  /// <summary>
  /// Represents a client for abstract file download access
  /// </summary>
  public interface IWebClient
  {
    /// <summary>
    /// Reads the contents of a file or a directory as a string serialized data representation.
    /// </summary>
    /// <param name="uri">The URI.</param>
    /// <returns>The string value.</returns>
    [NotNull]
    string DownloadStringValue([NotNull] Uri uri);

    /// <summary>
    /// Copies the contents of a file to the specified file.
    /// </summary>
    /// <param name="uri">The URI.</param>
    /// <param name="outputFilePath">The file to receive the contents of <paramref name="uri"/>.</param>
    void DownloadFile([NotNull] Uri uri, [NotNull] string outputFilePath);

    /// <summary>
    /// Downloads the data from <paramref name="uri"/> into binary file representation.
    /// </summary>
    /// <param name="uri">The URI.</param>
    /// <returns>The byte value.</returns>
    [NotNull]
    byte[] DownloadBytes([NotNull] Uri uri);
  }
}
