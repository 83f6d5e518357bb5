/*
 * Holds the composed defaults for a distribution: assembly entries, the configuration info, and
 * named database and file-set entries. Prefetching hands one PrefetchSettings object to every
 * database and file-set entry and then to the configuration, and each of these picks its own
 * branch of the settings.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Sitecore.Diagnostics.Base;
using Sitecore.Diagnostics.InfoService.Client.Helpers;
using Sitecore.Diagnostics.InfoService.Client.Prefetching;
using Sitecore.Diagnostics.Objects;

namespace Sitecore.Diagnostics.InfoService.Client.Model.Defaults
{
  public class DistributionDefaults : IDistributionDefaults, IRecursiveDataPrefetcher
  {
    [NotNull, ItemNotNull]
    public IReadOnlyDictionary<string, AssemblyFile> Assemblies { get; }

    [NotNull]
    public IDefaultConfiguration Configs { get; }

    [NotNull, ItemNotNull]
    public IReadOnlyDictionary<string, IDefaultDatabaseInfo> Databases { get; }

    [NotNull, ItemNotNull]
    public IReadOnlyDictionary<string, IDefaultFileSetInfo> Files { get; }

    public DistributionDefaults([NotNull, ItemNotNull] IReadOnlyDictionary<string, AssemblyFile> assemblies,
      [NotNull] IDefaultConfiguration configs, [NotNull, ItemNotNull] IReadOnlyDictionary<string, IDefaultDatabaseInfo> databases,
      [NotNull, ItemNotNull] IReadOnlyDictionary<string, IDefaultFileSetInfo> files)
    {
      Assert.ArgumentNotNull(assemblies, nameof(assemblies));
      Assert.ArgumentNotNull(configs, nameof(configs));
      Assert.ArgumentNotNull(databases, nameof(databases));
      Assert.ArgumentNotNull(files, nameof(files));

      this.Assemblies = assemblies;
      this.Configs = configs;
      this.Databases = databases;
      this.Files = files;
    }

    public void PrefetchDataRecursively([NotNull] PrefetchSettings settings)
    {
      Assert.ArgumentNotNull(settings, nameof(settings));
      // The explicit type argument lets both dictionaries' values be enumerated as
      // IRecursiveDataPrefetcher, and ConcatSingle appends Configs last, so the order is
      // databases, then file sets, then configuration.
      IEnumerable<IRecursiveDataPrefetcher> otherPrefetchers =
        this.Databases.Values.Concat<IRecursiveDataPrefetcher>(this.Files.Values).ConcatSingle(this.Configs);
      // An exception from any entry stops the loop, and the entries after it are not prefetched.
      foreach (IRecursiveDataPrefetcher dataPrefetcher in otherPrefetchers)
      {
        dataPrefetcher.PrefetchDataRecursively(settings);
      }
    }
  }
}
