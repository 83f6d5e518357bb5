/*
 * Represents one downloadable distribution of a release. It holds the name, download entries and
 * optional file names supplied by the composer, and loads its defaults lazily through the injected
 * factory. Prefetching forces those defaults to load and passes the settings on to them. The
 * download methods hand every download entry to DownloadHelper, with a blocking wrapper over the
 * asynchronous path.
 */
using JetBrains.Annotations;
using Sitecore.Diagnostics.Base;
using Sitecore.Diagnostics.InfoService.Client.Data;
using Sitecore.Diagnostics.InfoService.Client.Model.Defaults;
using Sitecore.Diagnostics.InfoService.Client.Prefetching;
using Sitecore.Diagnostics.Net;
using Sitecore.Diagnostics.Objects;
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Sitecore.Diagnostics.InfoService.Client.Model
{
    [DebuggerDisplay("Distribution: {Name}")]
    public class Distribution : IDistribution, IDataAccessOwner, IRecursiveDataPrefetcher
    {
        [NotNull]
        public IDataAccess DataAccess { get; }

        /// <summary>
        /// Not evaluated in the constructor; the first read of Defaults, or a prefetch, creates the
        /// value.
        /// </summary>
        [NotNull]
        private readonly Lazy<IDistributionDefaults> _DefaultsLazy;

        [NotNull]
        public IDistributionDefaults Defaults => _DefaultsLazy.Value;

        [NotNull]
        public string[] Downloads { get; }

        [NotNull]
        public string Name { get; }

        [CanBeNull]
        public string[] FileNames { get; }

        public Distribution([NotNull] string name, [CanBeNull] string[] fileNames, [NotNull] string[] downloads, [NotNull] Lazy<IDistributionDefaults> defaultsLazy, [NotNull] IDataAccess dataAccess)
        {
            Assert.ArgumentNotNullOrEmpty(name, nameof(name));
            Assert.ArgumentNotNull(downloads, nameof(downloads));
            Assert.ArgumentNotNull(defaultsLazy, nameof(defaultsLazy));
            Assert.ArgumentNotNull(dataAccess, nameof(dataAccess));

            Name = name;
            Downloads = downloads;
            // A null file-name list is stored as an empty array, so readers of FileNames get an
            // array from this constructor.
            FileNames = fileNames ?? new string[0];
            _DefaultsLazy = defaultsLazy;
            DataAccess = dataAccess;
        }

        public void PrefetchDataRecursively([NotNull] PrefetchSettings settings)
        {
            Assert.ArgumentNotNull(settings, nameof(settings));

            Defaults.PrefetchDataRecursively(settings);
        }

        public DownloadInfo Download([CanBeNull] Credentials credentials)
        {
            DownloadInfo result = null;
            // Runs the asynchronous download on a thread-pool task and blocks the caller until it
            // ends; any failure surfaces from Wait wrapped in an AggregateException.
            Task.Run(async () => result = await DownloadAsync(credentials).ConfigureAwait(false)).Wait();
            return result.IsNotNull();
        }

        public async Task<DownloadInfo> DownloadAsync([CanBeNull] Credentials credentials)
        {
            return await DownloadHelper.DownloadAsync(Downloads, credentials);
        }
    }
}
