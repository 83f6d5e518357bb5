/*
 * Represents one named set of files from the distribution defaults: an optional files URL plus a
 * metadata map whose loading is deferred to a Lazy supplied by the caller. Prefetching touches
 * only the files URL; the metadata map is not prefetched and is loaded on the first read of
 * FileMetadata.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using JetBrains.Annotations;
using Sitecore.Diagnostics.Base;
using Sitecore.Diagnostics.InfoService.Client.Data;
using Sitecore.Diagnostics.InfoService.Client.Prefetching;
using Sitecore.Diagnostics.Objects;

namespace Sitecore.Diagnostics.InfoService.Client.Model.Defaults
{
  [DebuggerDisplay("Default FileSetInfo: {Name}")]
  public class DefaultFileSetInfo : IDefaultFileSetInfo, IRecursiveDataPrefetcher, IDataAccessOwner
  {
    [NotNull, ItemNotNull]
    private readonly Lazy<IReadOnlyDictionary<string, PlainFile>> _FileMetadataLazy;

    public IDataAccess DataAccess { get; }

    [NotNull, ItemNotNull]
    public IReadOnlyDictionary<string, PlainFile> FileMetadata => this._FileMetadataLazy.Value;

    [CanBeNull]
    public Uri FilesUrl { get; }

    [NotNull]
    public string Name { get; }

    public DefaultFileSetInfo([NotNull] string name, [CanBeNull] Uri filesUrl,
      [NotNull, ItemNotNull] Lazy<IReadOnlyDictionary<string, PlainFile>> filesMetadataLazy,
      [NotNull] IDataAccess dataAccess)
    {
      Assert.ArgumentNotNullOrEmpty(name, nameof(name));
      Assert.ArgumentNotNull(filesMetadataLazy, nameof(filesMetadataLazy));
      Assert.ArgumentNotNull(dataAccess, nameof(dataAccess));

      this.Name = name;
      this.FilesUrl = filesUrl;
      this._FileMetadataLazy = filesMetadataLazy;
      this.DataAccess = dataAccess;
    }

    public void PrefetchDataRecursively([NotNull] PrefetchSettings settings)
    {
      Assert.ArgumentNotNull(settings, nameof(settings));

      // Skips without error when the set has no files URL, even if Files is enabled.
      if (settings.FileSetInfo.Files && this.FilesUrl != null)
      {
        this.DataAccess.TouchResource(this.FilesUrl);
      }
    }
  }
}
