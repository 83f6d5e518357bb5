using System;
using System.IO.Abstractions;
using JetBrains.Annotations;
using Sitecore.Diagnostics.Base;
using Sitecore.Diagnostics.InfoService.Client.Helpers;

namespace Sitecore.Diagnostics.InfoService.Client.Data.DataSource.Caching
{
    /// <summary>
    /// Provides read-write access to a cache.
    /// </summary>
    public class DefaultCacheStore : ICacheStore
    {
        /// <summary>
        /// The working data revision file name.
        /// </summary>
        [NotNull]
        protected static readonly string WorkingDataRevisionFileName = ".workingRevision";

        /// <summary>
        /// The cache update lock file name.
        /// </summary>
        [NotNull]
        protected static readonly string CacheUpdateLockFileName = ".cacheUpdateLock";

        /// <inheritdoc />
        [NotNull]
        public string CacheFolderPath { get; }

        /// <summary>Gets the used cleanup strategy.</summary>
        [NotNull]
        protected ICacheStorageCleanupStrategy CleanupStrategy { get; }

        /// <summary>Gets the file system provider.</summary>
        public IFileSystem FileSystem { get; }

        /// <summary>Gets decoded Info Service URI.</summary>
        [NotNull]
        protected Uri ServiceUri { get; }

        /// <summary>
        /// Gets cache storage version. The version is appended to the root cache folder name. This version is used
        /// to identify data records in a cache root. This version only updates when principal changes to a cache
        /// storage mechanism happens.
        /// </summary>
        [NotNull]
        public Version CacheStorageVersion { get; } = new Version(1, 0);

        /// <summary>Initializes a new instance of the <see cref="DefaultCacheStore" /> class.</summary>
        /// <param name="serviceUri">The service URI.</param>
        /// <param name="cacheFolderSource">The cache folder source.</param>
        /// <param name="cleanupStrategy">The cleanup strategy.</param>
        /// <param name="fileSystem">The file system provider.</param>
        [PublicAPI]
        public DefaultCacheStore(
            [NotNull] Uri serviceUri,
            [NotNull] ICacheFolderSource cacheFolderSource,
            [NotNull] ICacheStorageCleanupStrategy cleanupStrategy,
            [NotNull] IFileSystem fileSystem)
        {
            Assert.ArgumentNotNull(serviceUri, "serviceUri");
            Assert.ArgumentNotNull(cacheFolderSource, "cacheFolderSource");
            Assert.ArgumentNotNull(cleanupStrategy, "cleanupStrategy");
            Assert.ArgumentNotNull(fileSystem, "fileSystem");
            // A relative service URI would break MakeRelativeUri and IsBaseOf, which
            // GetFilePathInCache and IsCacheableResource rely on.
            Assert.ArgumentCondition(serviceUri.IsAbsoluteUri, "serviceUri", "Service URI should be absolute.");

            this.ServiceUri = serviceUri;
            this.CleanupStrategy = cleanupStrategy;
            this.FileSystem = fileSystem;

            var parentFolder = cacheFolderSource.GetWritableCacheFolder();
            // The storage version is part of the root folder name, e.g. "CacheVer-1.0", so a
            // version change starts a separate cache and leaves the old one untouched.
            this.CacheFolderPath = fileSystem.Path.Combine(parentFolder, $"CacheVer-{this.CacheStorageVersion}");

            // ensure cache has a root
            if (!fileSystem.Directory.Exists(this.CacheFolderPath))
            {
                fileSystem.Directory.CreateDirectory(this.CacheFolderPath);
            }

            // verify that cache is OK before first initialization
            this.CleanupStrategy.RunCacheConsistencyVerification(this.CacheFolderPath, fileSystem);
        }

        /// <inheritdoc />
        public virtual string GetFilePathInCache(Uri resourceUri, string dataRevision)
        {
            Assert.ArgumentNotNull(resourceUri, "resourceUri");
            Assert.ArgumentNotNullOrEmpty(dataRevision, "dataRevision");

            var rel = resourceUri.IsAbsoluteUri
                ? ServiceUri.MakeRelativeUri(resourceUri)
                : resourceUri;

            // Turns URI segments into Windows path separators; only "%20" is unescaped, and other
            // escapes stay in the file name.
            var relativePath = rel.OriginalString.Replace("/", "\\").Replace("%20", " ");

            return FileSystem.Path.Combine(this.CacheFolderPath, dataRevision, relativePath);
        }

        /// <inheritdoc />
        public string GetWorkingDataRevision()
        {
            var workRevisionPath = FileSystem.Path.Combine(this.CacheFolderPath, WorkingDataRevisionFileName);

            // Returns null when no revision has been recorded yet; RunRevisionChangeCleanup
            // accepts null for the previous revision.
            return !FileSystem.File.Exists(workRevisionPath) 
                ? null
                : FileSystem.File.ReadAllText(workRevisionPath);
        }

        /// <inheritdoc />
        public virtual bool IsCacheableResource(Uri uri)
        {
            Assert.ArgumentNotNull(uri, "uri");

            // Relative URIs are taken to be relative to the service; absolute ones must lie under
            // ServiceUri.
            if (uri.IsAbsoluteUri && !this.ServiceUri.IsBaseOf(uri))
            {
                // caching is only allowed for resources that are hosted by Information Service
                return false;
            }

            // all Iservice resources except for the "directory listing" resources return
            // non-null names. the name may be empty, for e.g. for root resources of information service which are absolute
            return uri.GetFileName() != null;
        }

        /// <inheritdoc />
        public void SetWorkingDataRevision(string dataRevision)
        {
            Assert.ArgumentNotNullOrEmpty(dataRevision, "dataRevision");

            var currentRevision = this.GetWorkingDataRevision();

            // A cheap check without the lock; the value is read again under the lock because
            // another process may change it in between.
            if (dataRevision == currentRevision)
            {
                return;
            }

            var lockPath = this.FileSystem.Path.Combine(this.CacheFolderPath, CacheUpdateLockFileName);

            // Guards are disposed in reverse: the file lock is released first, then the lock file
            // is deleted. int.MaxValue makes FileLock wait as long as it takes.
            using (new FsCleanupGuard(lockPath, true, FileSystem))
            using (new FileLock(lockPath, int.MaxValue, FileSystem, 100))
            {
                // check the disk value again as it may have changed
                currentRevision = this.GetWorkingDataRevision();

                if (dataRevision == currentRevision)
                {
                    return;
                }

                this.CleanupStrategy.RunRevisionChangeCleanup(
                    this.CacheFolderPath,
                    dataRevision,
                    currentRevision,
                    this.FileSystem);

                // The revision is written only after the cleanup succeeds, so if the cleanup
                // throws, the old revision stays recorded and the change is retried.
                this.WriteWorkingDataRevision(dataRevision);
            }
        } 

        /// <summary>
        /// Writes the working data revision.
        /// </summary>
        /// <param name="revision">The data revision.</param>
        protected virtual void WriteWorkingDataRevision([NotNull] string revision)
        {
            var workRevisionPath = FileSystem.Path.Combine(this.CacheFolderPath, WorkingDataRevisionFileName);

            FileSystem.File.WriteAllText(workRevisionPath, revision);
        }
    }
}
