/*
 * Builds the distribution defaults from a model fetched at a given URI, deferring that fetch until
 * the returned Lazy is first read. MakeDefaults fetches the whole defaults model once, then wraps
 * its configuration, database and file-set parts through virtual factory methods that subclasses
 * can override. Each file set gets its own Lazy, so its metadata map is fetched only when that
 * set's FileMetadata is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using JetBrains.Annotations;
using Sitecore.Diagnostics.Base;
using Sitecore.Diagnostics.InfoService.Client.Data;
using Sitecore.Diagnostics.InfoService.Client.Data.SerializationModels.Defaults;
using Sitecore.Diagnostics.Objects;

namespace Sitecore.Diagnostics.InfoService.Client.Model.Defaults
{
  public class DistributionDefaultsComposer : IDistributionDefaultsComposer
  {
    public Lazy<IDistributionDefaults> CreateDistributionDefaultsLazy([NotNull] Uri defaultsUri, [NotNull] IDataAccess dataAccess)
    {
      Assert.ArgumentNotNull(defaultsUri, nameof(defaultsUri));
      Assert.ArgumentNotNull(dataAccess, nameof(dataAccess));
      // ExecutionAndPublication runs MakeDefaults at most once, even with concurrent readers; if
      // it throws, the Lazy caches that exception and rethrows it on later reads.
      return new Lazy<IDistributionDefaults>(() => this.MakeDefaults(defaultsUri, dataAccess),
        LazyThreadSafetyMode.ExecutionAndPublication);
    }

    [NotNull]
    protected virtual IDefaultConfiguration CreateConfigurationInfo([NotNull] ConfigurationDefaultsModel model,
      [NotNull] IDataAccess dataAccess)
    {
      return new DefaultConfiguration(model, dataAccess);
    }

    [NotNull]
    protected virtual IDefaultDatabaseInfo CreateDatabaseInfo([NotNull] string name,
      [NotNull] DatabaseInfoModel model, [NotNull] IDataAccess dataAccess)
    {
      return new DefaultDatabaseInfo(name, model, dataAccess);
    }

    [NotNull]
    protected virtual IDefaultFileSetInfo CreateFileSetInfo([NotNull] string name, [NotNull] FileSetModel model,
      [NotNull] IDataAccess dataAccess)
    {
      // The closure captures the model and the data access; nothing is fetched until the file
      // set's FileMetadata is read.
      Lazy<IReadOnlyDictionary<string, PlainFile>> fileMetadataLazy =
        new Lazy<IReadOnlyDictionary<string, PlainFile>>(() => this.MakeFileMetadataMap(model.MetadataUrl, dataAccess),
          LazyThreadSafetyMode.ExecutionAndPublication);
      return new DefaultFileSetInfo(name, model.FilesUrl, fileMetadataLazy, dataAccess);
    }

    [NotNull]
    protected virtual IDistributionDefaults MakeDefaults([NotNull] Uri defaultsUri, [NotNull] IDataAccess dataAccess)
    {
      DistributionDefaultsModel model = dataAccess.FetchObject<DistributionDefaultsModel>(defaultsUri);
      IDefaultConfiguration configs = this.CreateConfigurationInfo(model.Configs, dataAccess);
      // Each dictionary key is also passed as the entry's name, so an entry's Name matches the key
      // it is looked up by.
      IReadOnlyDictionary<string, IDefaultDatabaseInfo> databases = model.Databases.ToDictionary(kv => kv.Key,
        kv => this.CreateDatabaseInfo(kv.Key, kv.Value, dataAccess));
      IReadOnlyDictionary<string, IDefaultFileSetInfo> files = model.Files.ToDictionary(kv => kv.Key,
        kv => this.CreateFileSetInfo(kv.Key, kv.Value, dataAccess));
      return new DistributionDefaults(model.Assemblies, configs, databases, files);
    }

    [NotNull]
    protected virtual IReadOnlyDictionary<string, PlainFile> MakeFileMetadataMap([NotNull] Uri uri,
      [NotNull] IDataAccess dataAccess)
    {
      // The fetched model is returned directly as the read-only map.
      return dataAccess.FetchObject<FileMetadataMapModel>(uri);
    }
  }
}
