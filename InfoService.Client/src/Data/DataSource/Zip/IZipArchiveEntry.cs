using JetBrains.Annotations;

namespace Sitecore.Diagnostics.InfoService.Client.Data.DataSource.Zip
{
  /// <summary>
  /// Models a ZIP arhive entry
  /// </summary>
  public interface IZipArchiveEntry
  {
    /// <summary>
    /// Gets the full name of the entry.
    /// </summary>
    [NotNull]
    string FullName { get; }

    /// <summary>
    /// Extracts to file.
    /// </summary>
    /// <param name="filePath">The file path.</param>
    /// <param name="overwrite">if set to <c>true</c>, will overwrite existing file.</param>
    void ExtractToFile([NotNull] string filePath, bool overwrite);
  }
}
