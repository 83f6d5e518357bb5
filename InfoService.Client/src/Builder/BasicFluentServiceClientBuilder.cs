/*
 * Base of the fluent builders, holding the settings common to both levels: cache folder candidates
 * and the online/offline mode. Build and the creation of the data access and repository composer
 * are left to a derived class. The IServiceClientPartsBuilder members are implemented explicitly
 * and forward to protected abstract Do methods, so these parts are reachable only through an
 * interface reference.
 */
using JetBrains.Annotations;
using Sitecore.Diagnostics.Base;
using Sitecore.Diagnostics.InfoService.Client.Data;
using Sitecore.Diagnostics.InfoService.Client.Model;

namespace Sitecore.Diagnostics.InfoService.Client.Builder
{
    public abstract class BasicFluentServiceClientBuilder : IServiceClientPartsBuilder
    {
        [CanBeNull]
        [ItemNotNull]
        protected string[] CacheFolderCandidates { get; set; }
        /// <summary>
        /// Stays null until SetOnline or SetOffline is called; if both are called, the later call
        /// wins.
        /// </summary>
        protected bool? IsOnline { get; set; }

        [NotNull]
        [PublicAPI]
        public abstract AdvancedFluentServiceClientBuilder AsAdvanced();

        [NotNull]
        [Pure]
        [PublicAPI]
        public abstract IServiceClient Build();

        [NotNull]
        [PublicAPI]
        public BasicFluentServiceClientBuilder SetOffline()
        {
            IsOnline = false;
            return this;
        }

        [NotNull]
        [PublicAPI]
        public BasicFluentServiceClientBuilder SetOnline()
        {
            IsOnline = true;
            return this;
        }

        [NotNull]
        [PublicAPI]
        public BasicFluentServiceClientBuilder WithCustomCacheFolder([NotNull] string customCacheFolder)
        {
            Assert.ArgumentNotNullOrEmpty(customCacheFolder, nameof(customCacheFolder));

            // Replaces any earlier candidates with a one-element array holding this folder.
            CacheFolderCandidates = new[] { customCacheFolder };
            return this;
        }

        /// <summary>
        /// This is an explicit interface implementation, so it is hidden on the class itself and
        /// forwards to the subclass's hook.
        /// </summary>
        IDataAccess IServiceClientPartsBuilder.BuildDataAccess()
        {
            return DoBuildDataAccess();
        }
        IRepositoryComposer IServiceClientPartsBuilder.BuildRepositoryComposer()
        {
            return DoGetRepositoryComposer();
        }


        [NotNull]
        protected abstract IDataAccess DoBuildDataAccess();
        [NotNull]
        protected abstract IRepositoryComposer DoGetRepositoryComposer();
    }
}
