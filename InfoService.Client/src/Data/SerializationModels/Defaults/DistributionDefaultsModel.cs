/*
 * Serialization shapes for distribution defaults. DistributionDefaultsModel groups string-keyed
 * maps of assemblies, configuration defaults, databases and file sets, and each small subclass
 * gives one dictionary type a name to deserialize into.
 */
using System;
using JetBrains.Annotations;
using Sitecore.Diagnostics.Base;

namespace Sitecore.Diagnostics.InfoService.Client.Data.SerializationModels.Defaults
{
  public class AssemblyMapModel : System.Collections.Generic.Dictionary<string, Sitecore.Diagnostics.Objects.AssemblyFile>
  {
  }

  public class DatabaseInfoMapModel : System.Collections.Generic.Dictionary<string, DatabaseInfoModel>
  {
  }

  public class DistributionDefaultsModel
  {
    /// <summary>
    /// Each section starts empty, so an instance whose JSON omits a section still exposes a
    /// non-null, empty collection.
    /// </summary>
    [NotNull]
    public AssemblyMapModel Assemblies { get; set; } = new AssemblyMapModel();

    [NotNull]
    public ConfigurationDefaultsModel Configs { get; set; } = new ConfigurationDefaultsModel();

    [NotNull]
    public DatabaseInfoMapModel Databases { get; set; } = new DatabaseInfoMapModel();

    [NotNull]
    public FileSetMapModel Files { get; set; } = new FileSetMapModel();
  }

  public class FileMetadataMapModel : System.Collections.Generic.Dictionary<string, Sitecore.Diagnostics.Objects.PlainFile>
  {
  }

  public class FileSetMapModel : System.Collections.Generic.Dictionary<string, FileSetModel>
  {
  }

  public class FileSetModel
  {
    [CanBeNull]
    public Uri FilesUrl { get; set; }

    public Uri MetadataUrl { get; set; }

    /// <summary>
    /// Only metadataUri is required. uri may be null, which gives a file set described by its
    /// metadata alone, with no files URL.
    /// </summary>
    [NotNull]
    public static FileSetModel Make([CanBeNull] Uri uri, [NotNull] Uri metadataUri)
    {
      Assert.ArgumentNotNull(metadataUri, nameof(metadataUri));

      return new FileSetModel
        {
          FilesUrl = uri,
          MetadataUrl = metadataUri
        };
    }
  }

  /// <summary>
  /// Plain data for one database entry: file name, path and size, plus URLs for its schema, script
  /// and item data. Only the schema and script URLs are marked non-null.
  /// </summary>
  public class DatabaseInfoModel
  {
    [NotNull]
    public string FileName { get; set; }

    [NotNull]
    public string FilePath { get; set; }

    public long FileSize { get; set; }

    [CanBeNull]
    public Uri ItemsDataEnUrl { get; set; }

    [CanBeNull]
    public Uri ItemsDataSharedUrl { get; set; }

    [CanBeNull]
    public Uri ItemsDataUrl { get; set; }

    [CanBeNull]
    public Uri ItemsTreeUrl { get; set; }

    [CanBeNull]
    public Uri ItemsUrl { get; set; }

    [NotNull]
    public Uri SchemaUrl { get; set; }

    [NotNull]
    public Uri ScriptUrl { get; set; }
  }
}
