using JetBrains.Annotations;

namespace Sitecore.Diagnostics.InfoService.Client.Data.DataSource.Zip
{
  /// <summary>
  /// Manages ZIP files access
  /// </summary>
  public interface IZipManager
  {
    /// <summary>
    /// Opens ZIP archive for read.
    /// </summary>
    /// <param name="filePath">The file path.</param>
    [NotNull]
    [Pure]
    IZipArchive OpenRead([NotNull] string filePath);
  }
}
