using System;
using JetBrains.Annotations;
using Sitecore.Diagnostics.InfoService.Client.Prefetching;

namespace Sitecore.Diagnostics.InfoService.Client.Model.Defaults
{
  /// <summary>
  /// Indicates database file download information
  /// </summary>
  public interface IDefaultDatabaseInfo : IDataAccessOwner, IRecursiveDataPrefetcher
  {
    /// <summary>
    /// Gets the name of the database (mirrors Sitecore Core, Master or Web).
    /// </summary>
    [NotNull]
    string FileName { get; }

    /// <summary>
    /// Gets the file path of the database within the distribution.
    /// </summary>
    [NotNull]
    string FilePath { get; }

    /// <summary>
    /// Gets the size in bytes of the uncompressed database file.
    /// </summary>
    long FileSize { get; }

    /// <summary>
    /// Gets the download URI for items_data_en.json.
    /// </summary>
    [CanBeNull]
    Uri ItemsDataEnUrl { get; }

    /// <summary>
    /// Gets the download URI for items_data_shared.json.
    /// </summary>
    [CanBeNull]
    Uri ItemsDataSharedUrl { get; }

    /// <summary>
    /// Gets the download URI for items_data.json.
    /// </summary>
    [CanBeNull]
    Uri ItemsDataUrl { get; }

    /// <summary>
    /// Gets the download URI for items_tree.json.
    /// </summary>
    [CanBeNull]
    Uri ItemsTreeUrl { get; }

    /// <summary>
    /// Gets the download URI for items.json.
    /// </summary>
    [CanBeNull]
    Uri ItemsUrl { get; }

    /// <summary>
    /// Gets the name of database ("Core", "Master", "Web", etc.)
    /// </summary>
    [NotNull]
    string Name { get; }

    /// <summary>
    /// Gets the download URI for schema.json.
    /// </summary>
    [NotNull]
    Uri SchemaUrl { get; }

    /// <summary>
    /// Gets the download URI for script.sql.
    /// </summary>
    [CanBeNull]
    Uri ScriptUrl { get; }
  }
}
