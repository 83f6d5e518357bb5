/*
 * Hides System.IO.Compression behind IZipArchive and IZipArchiveEntry. Each adapter keeps the real
 * object and forwards to it, so callers and tests depend only on the interfaces.
 */
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using Sitecore.Diagnostics.Base;

namespace Sitecore.Diagnostics.InfoService.Client.Data.DataSource.Zip
{
  /// <summary>
  /// Opens ZIP files with System.IO.Compression.
  /// </summary>
  public class ZipManager : IZipManager
  {
    public IZipArchive OpenRead(string filePath)
    {
      Assert.ArgumentNotNullOrEmpty(filePath, nameof(filePath));

      return new ZipArchiveAdapter(ZipFile.OpenRead(filePath));
    }

    private class ZipArchiveAdapter : IZipArchive
    {
      private readonly ZipArchive _Archive;

      public ZipArchiveAdapter(ZipArchive archive)
      {
        _Archive = archive;
        // The entry adapters are built once, when the archive is opened, and Entries does not
        // change afterwards. They stay tied to the open archive, so they are only usable until
        // Dispose.
        Entries = archive.Entries.Select(x => new ZipArchiveEntryAdapter(x)).ToList();
      }

      public IReadOnlyList<IZipArchiveEntry> Entries { get; }

      public void Dispose()
      {
        // This closes the file opened by ZipFile.OpenRead. After this, extracting any entry from
        // Entries fails.
        _Archive.Dispose();
      }
    }

    private class ZipArchiveEntryAdapter : IZipArchiveEntry
    {
      private readonly ZipArchiveEntry _Entry;

      public ZipArchiveEntryAdapter(ZipArchiveEntry entry)
      {
        _Entry = entry;
      }

      public string FullName => _Entry.FullName;

      public void ExtractToFile(string filePath, bool overwrite)
      {
        Assert.ArgumentNotNullOrEmpty(filePath, nameof(filePath));

        // With overwrite false, ExtractToFile throws an IOException if the file already exists.
        _Entry.ExtractToFile(filePath, overwrite);
      }
    }
  }
}
