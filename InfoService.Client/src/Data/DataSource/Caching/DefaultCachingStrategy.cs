/*
 * Resolves a remote resource URI to a local file path in a cache store, downloading the file when
 * it is missing. Initialize must be called once, before any other method, to supply the remote
 * data source and the cache store. CacheFileAndGetPathInCache chooses a data revision, maps the
 * URI to a path for that revision, and returns the path if the file exists; otherwise it downloads
 * the file under a file lock. A revision from the remote source is remembered for the instance's
 * lifetime. When the remote source gives none, the store's saved working revision is used instead,
 * and missing files are then not downloaded.
 */
using System;
using System.Net;
using JetBrains.Annotations;
using Sitecore.Diagnostics.Base;

namespace Sitecore.Diagnostics.InfoService.Client.Data.DataSource.Caching
{
    public class DefaultCachingStrategy : ICachingStrategy
    {
        /// <summary>
        /// Milliseconds given to FileLock while waiting on another download of the same file. The
        /// default is 500000 ms, about 8.3 minutes, and zero or negative values are rejected.
        /// </summary>
        [PublicAPI]
        public int ResourceDownloadLockTimeout
        {
            get => _ResourceDownloadLockTimeout;
            set
            {
                Assert.ArgumentCondition(value > 0, nameof(value), "Timeout should be greater than zero.");
                _ResourceDownloadLockTimeout = value;
            }
        }

        /// <summary>
        /// Set only after a successful remote lookup and never to an offline revision, so while
        /// offline every call queries the remote source again.
        /// </summary>
        [CanBeNull]
        protected DataRevision? CachedRemoteDataRevision { get; set; }
        [CanBeNull]
        protected ICacheStore CacheStore { get; set; }
        protected bool Initialized { get; set; }
        [CanBeNull]
        protected ICachingRemoteDataSource RemoteDataSource { get; set; }

        /// <summary>
        /// With an online revision, an existing cached file is returned at once, and a missing one
        /// is downloaded and then returned. With only an offline revision, a missing file throws
        /// ServiceNotAvailableException(uri). With no revision at all, the parameterless exception
        /// is thrown.
        /// </summary>
        public virtual string CacheFileAndGetPathInCache([NotNull] Uri uri)
        {
            Assert.ArgumentNotNull(uri, nameof(uri));
            Assert.IsTrue(Initialized, "Should be initialized.");

            var cacheStore = CacheStore;
            var dataRevision = GetDataRevision();

            // ReSharper disable once PossibleInvalidOperationException
            if (dataRevision.HasValue)
            {
                var filePathInCache = cacheStore.GetFilePathInCache(uri, dataRevision.Value.Revision);

                if (cacheStore.FileSystem.File.Exists(filePathInCache))
                {
                    return filePathInCache;
                }

                // Offline revisions skip the download. A download that ends in a WebException also
                // returns false, which leads to the throw below.
                if (!dataRevision.Value.IsOfflineRevision && TryFetchAndCacheFile(uri, filePathInCache, cacheStore))
                {
                    return filePathInCache;
                }

                throw new ServiceNotAvailableException(uri);
            }
            else
            {
                throw new ServiceNotAvailableException();
            }
        }

        public virtual void Initialize(
            ICachingRemoteDataSource remoteDataSource,
            ICacheStore cacheStore)
        {
            Assert.ArgumentNotNull(remoteDataSource, nameof(remoteDataSource));
            Assert.ArgumentNotNull(cacheStore, nameof(cacheStore));
            // A second Initialize call fails this assertion, so the source and store cannot be
            // swapped after setup.
            Assert.IsTrue(!Initialized, "Already initialized.");

            RemoteDataSource = remoteDataSource;
            CacheStore = cacheStore;

            Initialized = true;
        }

        public virtual bool IsCacheableResource(Uri uri)
        {
            Assert.IsTrue(Initialized, "Should be initialized.");
            return CacheStore.IsCacheableResource(uri);
        }

        /// <summary>
        /// Lookup order: the remembered remote revision, then a fresh remote query, then the
        /// store's working revision, and finally null.
        /// </summary>
        protected virtual DataRevision? GetDataRevision()
        {
            if (CachedRemoteDataRevision != null)
                return CachedRemoteDataRevision;

            var cacheStore = CacheStore;

            var remoteRevision = RemoteDataSource.TryGetRemoteDataRevision();

            if (remoteRevision != null)
            {
                CachedRemoteDataRevision = new DataRevision(remoteRevision, false);
                // Saves the remote revision as the store's working revision, so a later run
                // without remote access can fall back to it.
                cacheStore.SetWorkingDataRevision(remoteRevision);
                return CachedRemoteDataRevision;
            }

            var offlineRevision = cacheStore.GetWorkingDataRevision();

            if (offlineRevision != null)
            {
                return new DataRevision(offlineRevision, true);
            }

            return null;
        }

        protected virtual bool TryFetchAndCacheFile(
            [NotNull] Uri uri,
            [NotNull] string destinationFilePath,
            [NotNull] ICacheStore cacheStore)
        {
            // The lock file sits next to its target; for example, a destination of c/r1/a.json is
            // locked through c/r1/a.json.lock.
            var lockFilePath = destinationFilePath + ".lock";

            // The guard wraps the lock, so it is disposed after the lock is released.
            using (new FsCleanupGuard(lockFilePath, isFile: true, fileSystem: cacheStore.FileSystem))
            {
                using (new FileLock(
                    lockFilePath,
                    timeoutMs: ResourceDownloadLockTimeout,
                    fileSystem: cacheStore.FileSystem))
                {
                    // Checked again under the lock, because another holder of the same lock may
                    // have finished this download while this call waited; in that case nothing is
                    // fetched twice.
                    if (cacheStore.FileSystem.File.Exists(destinationFilePath))
                    {
                        return true;
                    }
                    else
                    {
                        // Only a WebException is turned into false; any other exception from the
                        // download passes to the caller.
                        try
                        {
                            RemoteDataSource.DownloadNonCachedFileTo(uri, destinationFilePath);
                        }
                        catch (WebException)
                        {
                            return false;
                        }

                        return true;
                    }
                }
            }
        }

        private int _ResourceDownloadLockTimeout = 500000;

        /// <summary>
        /// Pairs a revision string with a flag that is false when the remote source reported the
        /// revision and true when it came from the store's saved working revision.
        /// </summary>
        protected struct DataRevision
        {
            #region Public Constructors

            public DataRevision([NotNull] string revision, bool isOfflineRevision)
            {
                Revision = revision;
                IsOfflineRevision = isOfflineRevision;
            }

            #endregion

            #region Public Properties

            public bool IsOfflineRevision { get; }
            [NotNull]
            public string Revision { get; }

            #endregion
        }
    }
}
