using System;
using System.IO.Abstractions;
using Sitecore.Diagnostics.Base;
using Sitecore.Diagnostics.InfoService.Client.Data;
using Sitecore.Diagnostics.InfoService.Client.Data.DataSource;
using Sitecore.Diagnostics.InfoService.Client.Data.DataSource.Caching;
using Sitecore.Diagnostics.InfoService.Client.Data.DataSource.Zip;
using Sitecore.Diagnostics.InfoService.Client.Model;
using Sitecore.Diagnostics.InfoService.Client.Model.Defaults;
using JetBrains.Annotations;

namespace Sitecore.Diagnostics.InfoService.Client.Builder
{
  /// <summary>
  /// The parts builder for the serviceClient
  /// </summary>
  public class ServiceClientBuilder : AdvancedFluentServiceClientBuilder
  {
    /// <summary>
    /// Gets the file system.
    /// </summary>
    [NotNull]
    protected IFileSystem FileSystem { get; }

    /// <summary>
    /// Gets the service URI.
    /// </summary>
    [NotNull]
    protected new Uri ServiceUri => base.ServiceUri ?? Constants.DefaultServiceUri;

    /// <summary>
    /// Initializes a new instance of the <see cref="ServiceClientBuilder"/> class.
    /// </summary>
    /// <param name="fileSystem">The file system.</param>
    protected ServiceClientBuilder([NotNull] IFileSystem fileSystem)
    {
      // Every data source and cache component receives this file system, so it must be present
      // before any build step.
      Assert.ArgumentNotNull(fileSystem, nameof(fileSystem));

      this.FileSystem = fileSystem;
    }

    /// <summary>
    /// Creates an instance of the instance of <c>ServiceClientBuilder</c>
    /// </summary>
    [NotNull]
    public static BasicFluentServiceClientBuilder Create()
    {
      // Uses the real file system; the protected constructor lets subclasses supply another
      // implementation.
      return new ServiceClientBuilder(new FileSystem());
    }

    /// <summary>
    /// Builds the service client instance.
    /// </summary>
    public override IServiceClient Build()
    {
      var dataAccess = this.DoBuildDataAccess();
      var composer = this.DoGetRepositoryComposer();

      // Each missing factory is filled with a default and stored on the builder, so a later Build
      // call reuses it; a factory set by the caller is never replaced.
      this.ServiceClientFactory = this.ServiceClientFactory ?? ((da, comp) => new ServiceClient(da, comp));

      return this.ServiceClientFactory(dataAccess, composer);
    }

    /// <summary>
    /// Make the root remote data source that downloads the required resources from the service.
    /// </summary>
    [NotNull]
    protected virtual IDataSource CreateRemoteDataSource()
    {
      // Check if we are in offline mode
      if (this.IsOnline == false)
      {
        // Offline mode skips the remote factory entirely, even when the caller has supplied one.
        return new OfflineDataSource();
      }

      this.RemoteDataSourceFactory = this.RemoteDataSourceFactory ?? ((serviceUri, client, fs) => new RemoteDataSource(serviceUri, client, fs));

      // A new web client is created on every call, so each build gets its own client instance.
      return this.RemoteDataSourceFactory(this.ServiceUri, new DefaultWebClient(), this.FileSystem);
    }

    /// <summary>
    /// Builds the data accesses.
    /// </summary>
    protected override IDataAccess DoBuildDataAccess()
    {
      return new DataAccess(this.MakeDataSource(), this.DataSerializer ?? new DataSerializer());
    }

    /// <summary>
    /// Gets the repo composer
    /// </summary>
    protected override IRepositoryComposer DoGetRepositoryComposer()
    {
      this.DistributionDefaultsComposer = this.DistributionDefaultsComposer ?? new DistributionDefaultsComposer();
      this.RepositoryComposerFactory = this.RepositoryComposerFactory ?? (distrDefComposer => new RepositoryComposer(distrDefComposer));
      return this.RepositoryComposerFactory(this.DistributionDefaultsComposer);
    }

    /// <summary>
    /// Makes a data source composite considering the specified original source.
    /// </summary>
    [NotNull]
    protected virtual IDataSource MakeDataSource()
    {
      // Wrapping order matters: compression sits directly on the remote source, caching wraps
      // that, and JSON minification is outermost, so the cache stores unpacked files and
      // minification runs on cached or fresh content alike.
      var dataSource = this.CreateRemoteDataSource();
      // In offline mode this returns the source unchanged, so the offline source is wrapped only
      // by caching and minification.
      dataSource = this.SurroundWithCompressedDataSource(dataSource);
      dataSource = this.SurroundWithCachedDataSource(dataSource);
      dataSource = this.SurroundWithMinifiedJsonDataSource(dataSource);
      return dataSource;
    }

    /// <summary>
    /// Makes a cached data source.
    /// </summary>
    [NotNull]
    protected virtual IDataSource SurroundWithCachedDataSource([NotNull] IDataSource dataSource)
    {
      // Only an explicit true disables caching; false and null both keep it on.
      if (this.DisableCaching == true)
      {
        return dataSource;
      }

      this.CacheFolderCandidates = this.CacheFolderCandidates ?? CacheFolderSource.DefaultCacheFolders;
      this.CacheFolderSourceFactory = this.CacheFolderSourceFactory ?? ((cacheRoots, fs) => new CacheFolderSource(cacheRoots, fs));

      this.CachingStrategy = this.CachingStrategy ?? new DefaultCachingStrategy();
      this.CacheStorageCleanupStrategy = this.CacheStorageCleanupStrategy ?? new DefaultCacheStorageCleanupStrategy();

      this.CacheStoreFactory = this.CacheStoreFactory ?? ((serviceUri, folderSource, cleanupStrategy, fs) => new DefaultCacheStore(serviceUri, folderSource, cleanupStrategy, fs));

      this.CachedDataSourceFactory = this.CachedDataSourceFactory ?? ((innerSource, strategy, store, fs) => new CachedDataSource(innerSource, strategy, store, fs));

      var cacheFolderSource = this.CacheFolderSourceFactory(this.CacheFolderCandidates, this.FileSystem);
      // The cache store is keyed by the effective service URI, which falls back to the default
      // when none was configured.
      var cacheStore = this.CacheStoreFactory(this.ServiceUri, cacheFolderSource, this.CacheStorageCleanupStrategy, this.FileSystem);
      // The cached source takes the strategy and store separately, so both share the file system
      // given to the builder.
      return this.CachedDataSourceFactory(dataSource, this.CachingStrategy, cacheStore, this.FileSystem);
    }

    /// <summary>
    /// Makes a data source composite considering the specified original source.
    /// </summary>
    [NotNull]
    protected virtual IDataSource SurroundWithCompressedDataSource([NotNull] IDataSource innerSource)
    {
      // Check if we are in offline mode or compression is turned off
      if (this.IsOnline == false || this.DisableCompression == true)
      {
        return innerSource;
      }

      this.CompressedDataSourceFactory = this.CompressedDataSourceFactory ?? ((source, manager, fs) => new CompressedDataSource(source, manager, fs));

      return this.CompressedDataSourceFactory(innerSource, new ZipManager(), this.FileSystem);
    }

    /// <summary>
    /// Makes a JSON file minification data source that compacts all downloaded .json files.
    /// </summary>
    [NotNull]
    protected virtual IDataSource SurroundWithMinifiedJsonDataSource([NotNull] IDataSource dataSource)
    {
      // Only an explicit true skips minification; null leaves it enabled.
      if (this.DisableMinifiedJson == true)
      {
        return dataSource;
      }

      this.MinifiedJsonDataSourceFactory = this.MinifiedJsonDataSourceFactory ?? (origSource => new MinifiedJsonDataSource(origSource));

      return this.MinifiedJsonDataSourceFactory(dataSource);
    }
  }
}
