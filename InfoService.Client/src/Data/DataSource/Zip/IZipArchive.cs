using JetBrains.Annotations;
using System;
using System.Collections.Generic;

namespace Sitecore.Diagnostics.InfoService.Client.Data.DataSource.Zip
{
  /// <summary>
  /// Models a ZIP archive file handle
  /// </summary>
  public interface IZipArchive : IDisposable
  {
    /// <summary>
    /// Gets the collections of entries.
    /// </summary>
    [NotNull]
    IReadOnlyList<IZipArchiveEntry> Entries { get; }
  }
}
