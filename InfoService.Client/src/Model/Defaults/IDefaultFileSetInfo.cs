using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Sitecore.Diagnostics.InfoService.Client.Prefetching;
using Sitecore.Diagnostics.Objects;

namespace Sitecore.Diagnostics.InfoService.Client.Model.Defaults
{
  /// <summary>
  /// Metadata about a set of files in distribution
  /// </summary>
  public interface IDefaultFileSetInfo : IRecursiveDataPrefetcher, IDataAccessOwner
  {
    /// <summary>
    /// Gets the collection of description of all files of this file set file:file metadata object.
    /// </summary>
    [NotNull]
    IReadOnlyDictionary<string, PlainFile> FileMetadata { get; }

    /// <summary>
    /// Gets the download URI for "files.zip". Points to the file set ZIP file.
    /// </summary>
    [CanBeNull]
    Uri FilesUrl { get; }

    /// <summary>
    /// Gets the name of this file set.
    /// </summary>
    [NotNull]
    string Name { get; }
  }
}
