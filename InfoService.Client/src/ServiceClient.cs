namespace Sitecore.Diagnostics.InfoService.Client
{
  using System;
  using System.Collections.Generic;
  using Builder;
  using Data;
  using Data.SerializationModels;
  using JetBrains.Annotations;
  using Model;
  using Base;
  using Prefetching;

  /// <summary>
  /// The service client realization
  /// </summary>
  public class ServiceClient : IServiceClient
  {
    /// <summary>
    /// Exposed so callers can reuse the same data access the repository was built with.
    /// </summary>
    [NotNull] public IDataAccess DataAccess { get; }

    [NotNull] private static readonly Uri IndexUri = new Uri("index.json", UriKind.Relative);
    [NotNull] private static readonly Uri MetadataUri = new Uri("metadata.json", UriKind.Relative);
    [NotNull] private static readonly Uri CompatibilityUri = new Uri("compatibility.json", UriKind.Relative);

    /// <summary>
    /// Deferred so that constructing a client does no network work; the three catalogue files are
    /// fetched on first access to Products or prefetching.
    /// </summary>
    [NotNull, ItemNotNull] private readonly Lazy<IRepository> _RepositoryLazy;

    /// <summary>
    /// Gets the products.
    /// </summary>
    /// <value>
    /// The products.
    /// </value>
    public IReadOnlyDictionary<string, IProduct> Products => Repository.Products;

    /// <summary>
    /// Gets the repository.
    /// </summary>
    /// <value>
    /// The repository.
    /// </value>
    [NotNull]
    private IRepository Repository => _RepositoryLazy.Value;

    /// <summary>
    /// Initializes a new instance of the <see cref="ServiceClient"/> class using default data access and client settings.
    /// </summary>
    [Obsolete("Use Create() static method instead.")]
    public ServiceClient() : this(ServiceClientBuilder.Create()) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="ServiceClient"/> class.
    /// </summary>
    /// <param name="partsBuilder">The parts builder.</param>
    /// <exception cref="System.ArgumentNullException">partsBuilder</exception>
    private ServiceClient([NotNull]IServiceClientPartsBuilder partsBuilder)
      : this(partsBuilder.BuildDataAccess(), partsBuilder.BuildRepositoryComposer())
    { }

    /// <summary>
    /// Initializes a new instance of the <see cref="ServiceClient" /> class.
    /// </summary>
    /// <param name="dataAccess">The data access.
    /// Responsible for getting the metabase data</param>
    /// <param name="repositoryComposer">The function to convert repository data model into a repository itself.</param>
    /// <exception cref="System.ArgumentNullException">dataAccess</exception>
    [PublicAPI]
    public ServiceClient([NotNull] IDataAccess dataAccess, [NotNull] IRepositoryComposer repositoryComposer)
    {
      Assert.ArgumentNotNull(dataAccess, nameof(dataAccess));
      Assert.ArgumentNotNull(repositoryComposer, nameof(repositoryComposer));

      DataAccess = dataAccess;
      // Lazy uses its default thread-safe mode, so concurrent first accesses download the
      // repository once; an exception thrown by the factory is cached and rethrown on later
      // accesses.
      _RepositoryLazy = new Lazy<IRepository>(() => DownloadAndBuildRepository(repositoryComposer));
    }

    /// <summary>
    /// Creates a client with default settings.
    /// </summary>
    /// <returns></returns>
    [PublicAPI, NotNull]
    public static IServiceClient Create()
    {
      return ServiceClientBuilder.Create().Build();
    }

    /// <summary>
    /// Recursively fetches all the metadata.
    /// </summary>
    /// <param name="settings">The settings.</param>
    /// <exception cref="System.ArgumentNullException">settings</exception>
    public void PrefetchDataRecursively(PrefetchSettings settings)
    {
      Assert.ArgumentNotNull(settings, nameof(settings));

      // Forces the lazy repository to build first, so this call also performs the initial
      // download.
      Repository.PrefetchDataRecursively(settings);
    }

    /// <summary>
    /// Downloads and builds the repository.
    /// </summary>
    /// <param name="repoComposer">The function converting repository model to a repository.</param>
    /// <returns>Created repository</returns>
    /// <exception cref="ServiceNotAvailableException">If the were problems with the service or its metadata</exception>
    [NotNull]
    private IRepository DownloadAndBuildRepository([NotNull] IRepositoryComposer repoComposer)
    {
      // These URIs are relative, so they resolve against the service base, e.g. the default
      // service URI plus "index.json".
      var repositoryModel = DataAccess.FetchObject<RepositoryModel>(IndexUri);
      var metadataMapModel = DataAccess.FetchObject<MetadataMapModel>(MetadataUri);
      var compatibilityMapModel = DataAccess.FetchObject<CompatibilityMapModel>(CompatibilityUri);

      return repoComposer.CreateRepository(repositoryModel, metadataMapModel, compatibilityMapModel, DataAccess);
    }
  }
}
