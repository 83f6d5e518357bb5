/*
 * Extends the basic fluent builder with setters that record optional overrides. These cover
 * caching, compression, minified JSON, serialization, distribution defaults, the service address,
 * and the factories for data sources, repository composers and the client. Each setter checks its
 * argument with Assert, stores it in a protected property and returns the same instance, so calls
 * can be chained. Nothing is constructed here: the stored values are protected so a derived class
 * can read them when it implements Build and the base's abstract Do methods. The hiding versions
 * of SetOffline, SetOnline and WithCustomCacheFolder let the base hold the state but return the
 * advanced type, so the chain keeps access to the advanced setters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Sitecore.Diagnostics.Base;
using Sitecore.Diagnostics.InfoService.Client.Data;
using Sitecore.Diagnostics.InfoService.Client.Data.DataSource.Caching;
using Sitecore.Diagnostics.InfoService.Client.Model;
using Sitecore.Diagnostics.InfoService.Client.Model.Defaults;

namespace Sitecore.Diagnostics.InfoService.Client.Builder
{
    /// <summary>
    /// Stays abstract because Build, DoBuildDataAccess and DoGetRepositoryComposer from the base
    /// still have no implementation here.
    /// </summary>
    public abstract class AdvancedFluentServiceClientBuilder : BasicFluentServiceClientBuilder
    {
        /// <summary>
        /// Each reference-typed setting below is null until its matching With method runs, and in
        /// this class only that method assigns it.
        /// </summary>
        [CanBeNull]
        protected CachedDataSourceFactoryFunc CachedDataSourceFactory { get; set; }
        [CanBeNull]
        protected CacheFolderSourceFactoryFunc CacheFolderSourceFactory { get; set; }
        [CanBeNull]
        protected ICacheStorageCleanupStrategy CacheStorageCleanupStrategy { get; set; }
        [CanBeNull]
        protected CacheStoreFactoryFunc CacheStoreFactory { get; set; }
        [CanBeNull]
        protected ICachingStrategy CachingStrategy { get; set; }
        [CanBeNull]
        protected CompressedDataSourceFactoryFunc CompressedDataSourceFactory { get; set; }
        [CanBeNull]
        protected IDataSerializer DataSerializer { get; set; }
        /// <summary>
        /// These flags are nullable, so null means the matching Without method was never called. In
        /// this class they only ever move from null to true, because no method sets them back to
        /// false.
        /// </summary>
        protected bool? DisableCaching { get; set; }
        protected bool? DisableCompression { get; set; }
        protected bool? DisableMinifiedJson { get; set; }
        [CanBeNull]
        protected IDistributionDefaultsComposer DistributionDefaultsComposer { get; set; }
        [CanBeNull]
        protected MinifiedJsonDataSourceFactoryFunc MinifiedJsonDataSourceFactory { get; set; }
        [CanBeNull]
        protected RemoteDataSourceFactoryFunc RemoteDataSourceFactory { get; set; }
        [CanBeNull]
        protected RepositoryComposerFactoryFunc RepositoryComposerFactory { get; set; }
        [CanBeNull]
        protected ServiceClientFactoryFunc ServiceClientFactory { get; set; }
        /// <summary>
        /// Assigned only by WithCustomServiceUri, which rejects relative URIs, so any non-null
        /// value stored through this class is absolute.
        /// </summary>
        [CanBeNull]
        protected Uri ServiceUri { get; set; }

        /// <summary>
        /// The builder is already the advanced type, so it returns itself and every setting made so
        /// far is kept.
        /// </summary>
        [PublicAPI]
        public override AdvancedFluentServiceClientBuilder AsAdvanced()
        {
            return this;
        }

        /// <summary>
        /// Hides the base method instead of overriding it. The base does the state change, and only
        /// the return type differs, so a chain such as AsAdvanced().SetOffline().WithoutCaching()
        /// compiles. A call through a BasicFluentServiceClientBuilder reference reaches the base
        /// version and returns the base type.
        /// </summary>
        [NotNull]
        [PublicAPI]
        public new AdvancedFluentServiceClientBuilder SetOffline()
        {
            base.SetOffline();
            return this;
        }

        /// <summary>
        /// Same pattern as SetOffline: the base sets IsOnline to true, and this method only keeps
        /// the chain typed as the advanced builder.
        /// </summary>
        [NotNull]
        [PublicAPI]
        public new AdvancedFluentServiceClientBuilder SetOnline()
        {
            base.SetOnline();
            return this;
        }

        [NotNull]
        [PublicAPI]
        public AdvancedFluentServiceClientBuilder WithCachedDataSourceFactory([NotNull] CachedDataSourceFactoryFunc factory)
        {
            Assert.ArgumentNotNull(factory, nameof(factory));

            CachedDataSourceFactory = factory;
            return this;
        }

        [NotNull]
        [PublicAPI]
        public AdvancedFluentServiceClientBuilder WithCacheFolderCandidates([ItemNotNull, NotNull] IEnumerable<string> candidates)
        {
            Assert.ArgumentNotNull(candidates, nameof(candidates));

            // The sequence is materialized once, so it is enumerated a single time, and later
            // changes to the caller's source do not affect the stored list.
            var array = candidates.ToArray();

            // Only the count is checked: an empty sequence fails here, while for example {"a",
            // "b"} is stored as a two-element array.
            Assert.ArgumentCondition(array.Length > 0, nameof(candidates), "Candidates should contain at least one folder.");

            // This writes the same base property as WithCustomCacheFolder, so whichever of the two
            // is called last decides the candidate list.
            CacheFolderCandidates = array;
            return this;
        }

        [NotNull]
        [PublicAPI]
        public AdvancedFluentServiceClientBuilder WithCacheFolderSourceFactory([NotNull] CacheFolderSourceFactoryFunc factory)
        {
            Assert.ArgumentNotNull(factory, nameof(factory));
            CacheFolderSourceFactory = factory;
            return this;
        }

        /// <summary>
        /// Stores the given strategy object itself; no factory is invoked at this point.
        /// </summary>
        [NotNull]
        [PublicAPI]
        public AdvancedFluentServiceClientBuilder WithCacheStorageCleanupStrategyFactory([NotNull] ICacheStorageCleanupStrategy strategy)
        {
            Assert.ArgumentNotNull(strategy, nameof(strategy));

            CacheStorageCleanupStrategy = strategy;
            return this;
        }

        [NotNull]
        [PublicAPI]
        public AdvancedFluentServiceClientBuilder WithCacheStoreFactory([NotNull] CacheStoreFactoryFunc factory)
        {
            Assert.ArgumentNotNull(factory, nameof(factory));

            CacheStoreFactory = factory;
            return this;
        }

        [NotNull]
        [PublicAPI]
        public AdvancedFluentServiceClientBuilder WithCachingStrategy([NotNull] ICachingStrategy strategy)
        {
            Assert.ArgumentNotNull(strategy, nameof(strategy));

            CachingStrategy = strategy;
            return this;
        }

        [NotNull]
        [PublicAPI]
        public AdvancedFluentServiceClientBuilder WithCompressedDataSourceFactory([NotNull] CompressedDataSourceFactoryFunc dataSourceFactory)
        {
            Assert.ArgumentNotNull(dataSourceFactory, nameof(dataSourceFactory));

            CompressedDataSourceFactory = dataSourceFactory;
            return this;
        }

        /// <summary>
        /// The base rejects null or empty strings and replaces the whole candidate list with this
        /// one folder.
        /// </summary>
        [NotNull]
        [PublicAPI]
        public new AdvancedFluentServiceClientBuilder WithCustomCacheFolder([NotNull] string customCacheFolder)
        {
            base.WithCustomCacheFolder(customCacheFolder);
            return this;
        }

        [NotNull]
        [PublicAPI]
        public AdvancedFluentServiceClientBuilder WithCustomServiceUri([NotNull] Uri serviceUri)
        {
            Assert.ArgumentNotNull(serviceUri, nameof(serviceUri));
            // A relative URI fails this assertion and raises an exception, so nothing is stored
            // for it.
            Assert.ArgumentCondition(serviceUri.IsAbsoluteUri, nameof(serviceUri), "Service URI should be absolute.");

            ServiceUri = serviceUri;

            return this;
        }

        [NotNull]
        [PublicAPI]
        public AdvancedFluentServiceClientBuilder WithDataSerializer([NotNull] IDataSerializer dataSerializer)
        {
            Assert.ArgumentNotNull(dataSerializer, nameof(dataSerializer));

            DataSerializer = dataSerializer;
            return this;
        }

        [NotNull]
        [PublicAPI]
        public AdvancedFluentServiceClientBuilder WithDistributionDefaultsComposer([NotNull] IDistributionDefaultsComposer composer)
        {
            Assert.ArgumentNotNull(composer, nameof(composer));

            DistributionDefaultsComposer = composer;
            return this;
        }

        [NotNull]
        [PublicAPI]
        public AdvancedFluentServiceClientBuilder WithMinifiedJsonDataSourceFactory([NotNull] MinifiedJsonDataSourceFactoryFunc factory)
        {
            Assert.ArgumentNotNull(factory, nameof(factory));

            MinifiedJsonDataSourceFactory = factory;
            return this;
        }

        [NotNull]
        [PublicAPI]
        public AdvancedFluentServiceClientBuilder WithoutCaching()
        {
            // Calling this more than once has no further effect; the flag simply stays true.
            DisableCaching = true;
            return this;
        }

        [NotNull]
        [PublicAPI]
        public AdvancedFluentServiceClientBuilder WithoutCompression()
        {
            DisableCompression = true;
            return this;
        }

        [NotNull]
        [PublicAPI]
        public AdvancedFluentServiceClientBuilder WithoutMinifiedJson()
        {
            DisableMinifiedJson = true;
            return this;
        }

        [NotNull]
        [PublicAPI]
        public AdvancedFluentServiceClientBuilder WithRemoteDataSourceFactory([NotNull] RemoteDataSourceFactoryFunc dataSourceFactory)
        {
            Assert.ArgumentNotNull(dataSourceFactory, nameof(dataSourceFactory));

            RemoteDataSourceFactory = dataSourceFactory;
            return this;
        }

        [NotNull]
        [PublicAPI]
        public AdvancedFluentServiceClientBuilder WithRepositoryComposerFactory([NotNull] RepositoryComposerFactoryFunc factory)
        {
            Assert.ArgumentNotNull(factory, nameof(factory));

            RepositoryComposerFactory = factory;
            return this;
        }

        [NotNull]
        [PublicAPI]
        public AdvancedFluentServiceClientBuilder WithServiceClientFactory([NotNull] ServiceClientFactoryFunc factory)
        {
            Assert.ArgumentNotNull(factory, nameof(factory));

            ServiceClientFactory = factory;
            return this;
        }
    }
}
