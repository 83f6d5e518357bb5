/*
 * Declares the factory signatures that the service client builder calls to create each layer of
 * the data source chain, the cache parts, the repository composer and the client itself, so a
 * caller can replace any one piece while the builder supplies default constructors for the rest.
 */
using System.Collections.Generic;
using System.IO.Abstractions;
using JetBrains.Annotations;
using Sitecore.Diagnostics.InfoService.Client.Data;
using Sitecore.Diagnostics.InfoService.Client.Data.DataSource;
using Sitecore.Diagnostics.InfoService.Client.Data.DataSource.Caching;
using Sitecore.Diagnostics.InfoService.Client.Data.DataSource.Zip;
using Sitecore.Diagnostics.InfoService.Client.Model;
using Sitecore.Diagnostics.InfoService.Client.Model.Defaults;

namespace Sitecore.Diagnostics.InfoService.Client.Builder
{
  /// <summary>
  /// Creates the innermost source; the builder skips it and uses an offline source when not online.
  /// </summary>
  [NotNull]
  public delegate IDataSource RemoteDataSourceFactoryFunc([NotNull] System.Uri serviceUri, [NotNull] IWebClient webClient, [NotNull] IFileSystem fileSystem);

  /// <summary>
  /// Applied directly around the remote source, and only when online with compression enabled.
  /// </summary>
  [NotNull]
  public delegate IDataSource CompressedDataSourceFactoryFunc([NotNull] IDataSource innerSource, [NotNull] IZipManager zipManager, [NotNull] IFileSystem fileSystem);

  /// <summary>
  /// Applied last, so it wraps whatever the caching step returned.
  /// </summary>
  [NotNull]
  public delegate IDataSource MinifiedJsonDataSourceFactoryFunc([NotNull] IDataSource originalSource);

  [NotNull]
  public delegate ICacheFolderSource CacheFolderSourceFactoryFunc([NotNull] [ItemNotNull] IEnumerable<string> cacheFolderRoots, [NotNull] IFileSystem fileSystem);

  /// <summary>
  /// Receives the folder source built by the cache folder factory, so that factory must run first.
  /// </summary>
  [NotNull]
  public delegate ICacheStore CacheStoreFactoryFunc([NotNull] System.Uri serviceUri, [NotNull] ICacheFolderSource cacheFolderSource, [NotNull] ICacheStorageCleanupStrategy cleanupStrategy, [NotNull] IFileSystem fileSystem);

  [NotNull]
  public delegate IDataSource CachedDataSourceFactoryFunc([NotNull] IDataSource originalSource, [NotNull] ICachingStrategy cachingStrategy, [NotNull] ICacheStore cacheStore, [NotNull] IFileSystem fileSystem);

  [NotNull]
  public delegate IRepositoryComposer RepositoryComposerFactoryFunc([NotNull] IDistributionDefaultsComposer distributionDefaultsComposer);

  /// <summary>
  /// Gets the data access and composer that the builder creates just before calling it.
  /// </summary>
  [NotNull]
  public delegate IServiceClient ServiceClientFactoryFunc([NotNull] IDataAccess dataAccess, [NotNull] IRepositoryComposer repositoryComposer);
}
