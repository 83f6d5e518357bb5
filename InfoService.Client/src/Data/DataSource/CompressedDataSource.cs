/*
 * Wraps another data source so that each resource is fetched as a ZIP archive and unpacked on the
 * client. FetchStringValue calls DownloadFile, and DownloadFile goes through DownloadToTempFile
 * back into DownloadToFile, which fetches the archive from OriginalSource and extracts the
 * matching entry into the given path. TouchResource forwards only the ".zip" URI and downloads
 * nothing.
 */
using System;
using System.IO.Abstractions;
using System.Linq;
using JetBrains.Annotations;
using Sitecore.Diagnostics.Base;
using Sitecore.Diagnostics.InfoService.Client.Data.DataSource.Zip;
using Sitecore.Diagnostics.InfoService.Client.Helpers;

namespace Sitecore.Diagnostics.InfoService.Client.Data.DataSource
{
  /// <summary>
  /// Asks the inner source for "&lt;uri&gt;.zip" and extracts the entry named like the requested
  /// file.
  /// </summary>
  public class CompressedDataSource : IDataSource, IComposedDataSource
  {
    [NotNull]
    private const string ZipExtension = ".zip";

    [NotNull]
    private IZipManager ZipManager { get; }

    [NotNull]
    private IFileSystem FileSystem { get; }

    public IDataSource OriginalSource { get; }

    public CompressedDataSource([NotNull] IDataSource innerSource, [NotNull] IZipManager zipManager, [NotNull] IFileSystem fileSystem)
    {
      Assert.ArgumentNotNull(innerSource, nameof(innerSource));
      Assert.ArgumentNotNull(zipManager, nameof(zipManager));
      Assert.ArgumentNotNull(fileSystem, nameof(fileSystem));

      OriginalSource = innerSource;
      ZipManager = zipManager;
      FileSystem = fileSystem;
    }

    public string FetchStringValue(Uri uri)
    {
      using (var token = DownloadFile(uri))
      {
        return FileSystem.File.ReadAllText(token.FilePath);
      }
    }

    public IFileToken DownloadFile(Uri uri) => this.DownloadToTempFile(uri, FileSystem);

    public void DownloadToFile(Uri uri, string filePath)
    {
      Assert.ArgumentNotNull(uri, nameof(uri));
      Assert.ArgumentNotNullOrEmpty(filePath, nameof(filePath));

      // The entry name is taken from the requested URI before ".zip" is appended, so the archive
      // must hold an entry with the resource's own file name.
      var fileName = uri.GetFileName();
      // The usings are disposed in reverse order, so the archive is closed before the zip token is
      // disposed and nothing still holds the downloaded file open.
      using (var zipToken = OriginalSource.DownloadFile(UriHelper.AddExtensionToFileUri(uri, ZipExtension)))
      using (var archive = ZipManager.OpenRead(zipToken.FilePath))
      {
        // FullName includes any folder path inside the archive, so an entry stored under a folder
        // does not match a bare file name. Case is ignored, and only the first match is used.
        var entry = archive.Entries.FirstOrDefault(x => string.Equals(x.FullName, fileName, StringComparison.OrdinalIgnoreCase));
        // When no entry matches, IsNotNull throws with this message before anything is extracted.
        // Overwrite is true because the target may already exist, for example the empty file made
        // by GetTempFileName.
        entry.IsNotNull($"The archive of {uri} has no entry {fileName}").ExtractToFile(filePath, true);
      }
    }

    public void TouchResource(Uri uri)
    {
      Assert.ArgumentNotNull(uri, nameof(uri));

      OriginalSource.TouchResource(UriHelper.AddExtensionToFileUri(uri, ZipExtension));
    }
  }
}
