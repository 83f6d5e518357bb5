using System;
using System.IO.Abstractions;
using System.Net;
using JetBrains.Annotations;
using Newtonsoft.Json;
using Sitecore.Diagnostics.Base;

namespace Sitecore.Diagnostics.InfoService.Client.Data.DataSource.Caching
{
    /// <summary>
    /// Provides cached information from an Information Service instance.
    /// </summary>
    public class CachedDataSource : IDataSource, IComposedDataSource, ICachingRemoteDataSource
    {
        /// <summary>
        /// The URI where the revision.json file is located.
        /// </summary>
        [NotNull]
        private static readonly Uri RevisionUri = new Uri("revision.json", UriKind.Relative);

        /// <summary>Gets the used caching strategy.</summary>
        [NotNull]
        private ICachingStrategy CachingStrategy { get; }

        /// <summary>
        /// Gets the file system provider.
        /// </summary>
        [NotNull]
        private IFileSystem FileSystem { get; }

        /// <summary>Gets the original data source, which is cached.</summary>
        public IDataSource OriginalSource { get; }

        /// <summary>Initializes a new instance of the <see cref="CachedDataSource" /> class.</summary>
        /// <param name="originalSource">The original data source.</param>
        /// <param name="cachingStrategy">The caching strategy.</param>
        /// <param name="cacheStore">The cache store.</param>
        /// <param name="fileSystem">The file system provider.</param>
        public CachedDataSource(
            [NotNull] IDataSource originalSource,
            [NotNull] ICachingStrategy cachingStrategy,
            [NotNull] ICacheStore cacheStore,
            [NotNull] IFileSystem fileSystem)
        {
            Assert.ArgumentNotNull(originalSource, "originalSource");
            Assert.ArgumentNotNull(cachingStrategy, "cachingStrategy");
            Assert.ArgumentNotNull(cacheStore, "cacheStore");
            Assert.ArgumentNotNull(fileSystem, "fileSystem");

            this.OriginalSource = originalSource;
            this.CachingStrategy = cachingStrategy;
            this.FileSystem = fileSystem;

            // The strategy receives this instance before construction finishes, so it must not
            // call members that need state set after this line.
            cachingStrategy.Initialize(this, cacheStore);
        }

        /// <inheritdoc />
        public IFileToken DownloadFile(Uri uri)
        {
            Assert.ArgumentNotNull(uri, "uri");

            if (!this.CachingStrategy.IsCacheableResource(uri))
            {
                return this.OriginalSource.DownloadFile(uri);
            }

            var cachedFilePath = this.CachingStrategy.CacheFileAndGetPathInCache(uri);

            return new CachedFileToken(cachedFilePath);
        }

        /// <summary>
        /// Downloads the file at the specified uri from the original source to the target path, bypassing the cache.
        /// </summary>
        /// <param name="uri">The URI.</param>
        /// <param name="targetPath">Path to the target (non-temporary) folder.</param>
        public void DownloadNonCachedFileTo([NotNull] Uri uri, [NotNull] string targetPath)
        {
            Assert.ArgumentNotNull(uri, "uri");
            Assert.ArgumentNotNullOrEmpty(targetPath, "targetPath");

            this.OriginalSource.DownloadToFile(uri, targetPath);
        }

        /// <inheritdoc />
        public void DownloadToFile(Uri uri, string filePath)
        {
            Assert.ArgumentNotNull(uri, "uri");
            Assert.ArgumentNotNullOrEmpty(filePath, "filePath");

            if (!this.CachingStrategy.IsCacheableResource(uri))
            {
                this.OriginalSource.DownloadToFile(uri, filePath);
                return;
            }

            var cachedFilePath = this.CachingStrategy.CacheFileAndGetPathInCache(uri);

            // Skips the copy when the caller asks for the cache path itself, since copying a file
            // onto itself would fail; the comparison ignores case, matching Windows paths.
            if (!cachedFilePath.Equals(filePath, StringComparison.OrdinalIgnoreCase))
            {
                this.FileSystem.File.Copy(cachedFilePath, filePath, true);
            }
        }

        /// <inheritdoc />
        public string FetchStringValue(Uri uri)
        {
            Assert.ArgumentNotNull(uri, "uri");

            if (!this.CachingStrategy.IsCacheableResource(uri))
            {
                return this.OriginalSource.FetchStringValue(uri);
            }

            var cachedFilePath = this.CachingStrategy.CacheFileAndGetPathInCache(uri);

            // Read from disk on every call; there is no in-memory caching here.
            return this.FileSystem.File.ReadAllText(cachedFilePath);
        }

        /// <inheritdoc />
        public void TouchResource(Uri uri)
        {
            Assert.ArgumentNotNull(uri, "uri");

            // verify and update the resource in cache but do not download excessive files
            if (!this.CachingStrategy.IsCacheableResource(uri))
            {
                this.OriginalSource.TouchResource(uri);
                return;
            }

            // Ensures the file is present in the cache; the returned path is not needed.
            this.CachingStrategy.CacheFileAndGetPathInCache(uri);
        }

        /// <inheritdoc />
        public string TryGetRemoteDataRevision()
        {
            try
            {
                var json = this.OriginalSource.FetchStringValue(RevisionUri);

                // revision.json holds a JSON string literal, so it is deserialized instead of read
                // raw.
                return JsonConvert.DeserializeObject<string>(json);
            }
            catch (WebException)
            {
                // Only web failures mean "unknown revision"; parse errors and other exceptions
                // still reach the caller.
                return null;
            }
        }
    }
}
