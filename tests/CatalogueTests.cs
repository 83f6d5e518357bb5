/*
 * Checks what a client reads from the served catalogue: product and release lookups, compatibility
 * lists, distribution defaults and downloadable file sets. The constructor builds one client per
 * test from a fresh CatalogueService. The last theory turns off one data-source layer through the
 * advanced builder, repeats typical reads, and then walks the client's data-source chain to see
 * which layers remain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Sitecore.Diagnostics.InfoService.Client;
using Sitecore.Diagnostics.InfoService.Client.Builder;
using Sitecore.Diagnostics.InfoService.Client.Data.DataSource;
using Sitecore.Diagnostics.InfoService.Client.Data.DataSource.Caching;
using Sitecore.Diagnostics.InfoService.Client.Model.Defaults;
using Sitecore.Diagnostics.Objects;
using Xunit;

namespace Tests
{
  public class CatalogueTests : IDisposable
  {
    private readonly CatalogueService _Service = new CatalogueService();
    private readonly IServiceClient _Client;

    public CatalogueTests()
    {
      _Client = _Service.Build();
    }

    public void Dispose() => _Service.Dispose();

    [Fact]
    public void BrowsesProductsVersionsAndReleases()
    {
      // The order of product names is not asserted, so they are sorted first.
      Assert.Equal(new[] { "Nimbus Platform", "Nimbus Search" }, _Client.GetProductNames().OrderBy(x => x));
      Assert.Equal(new[] { "1.0", "2.1" }, _Client.GetVersions("Nimbus Platform").Select(x => x.MajorMinor));
      // Names read major.minor.update rev. revision, so release 110 is update 1 of version 1.0.
      Assert.Equal(new[] { "1.0.0 rev. 100", "1.0.1 rev. 110", "2.1.0 rev. 200" }, _Client.GetReleaseNames("Nimbus Platform"));
      Assert.Equal("np", _Client.GetProduct("Nimbus Platform").Metadata.Alias);
      Assert.Equal("nimbus-platform-base", _Client.GetProduct("Nimbus Platform").Metadata.DefaultPackage);
      // A product whose metadata has no default package gives null.
      Assert.Null(_Client.GetProduct("Nimbus Search").Metadata.DefaultPackage);

      var release = _Client.GetRelease("Nimbus Platform", "1.0", "110");
      Assert.Equal("Update-1", release.Label);
      Assert.Equal(new DateTime(2020, 3, 2), release.Date);
      Assert.Equal(1, release.Version.Update);
      Assert.Equal(new[] { "Nimbus Platform 1.0.0.zip", "Nimbus Platform 1.0.0 data.zip" }, _Client.GetRelease("Nimbus Platform", "1.0", "100").DefaultDistribution.FileNames);

      Assert.Same(release, _Client.GetRelease("Nimbus Platform", new SitecoreVersion(1, 0, 1, 0)));
      Assert.Equal(200, _Client.GetRelease("Nimbus Platform", new SitecoreVersion(2, 1, 0, 0)).Version.Revision);
    }

    [Fact]
    public void UnknownProductOrReleaseFails()
    {
      // An unknown product throws KeyNotFoundException, while an unknown revision or version of a
      // known product throws InvalidOperationException.
      Assert.Throws<KeyNotFoundException>(() => _Client.GetProduct("Nimbus Mail"));
      Assert.Throws<InvalidOperationException>(() => _Client.GetRelease("Nimbus Platform", "1.0", "999"));
      Assert.Throws<InvalidOperationException>(() => _Client.GetRelease("Nimbus Platform", new SitecoreVersion(1, 0, 7, 0)));
    }

    [Fact]
    public void ChecksCompatibilityByRevisionList()
    {
      // The search release lists the platform revisions it works with: 110 and 200 are listed, 100
      // is not.
      var search = _Client.GetRelease("Nimbus Search", "3.0", "300");

      Assert.True(search.IsCompatible(_Client.GetRelease("Nimbus Platform", "1.0", "110")));
      Assert.False(search.IsCompatible(_Client.GetRelease("Nimbus Platform", "1.0", "100")));
      // A three-part version string is accepted as well as major.minor.
      Assert.True(search.IsCompatible(_Client.GetRelease("Nimbus Platform", "2.1.0", "200")));
      // Only the caller's own list is checked, so the reverse question gives false.
      Assert.False(_Client.GetRelease("Nimbus Platform", "1.0", "110").IsCompatible(search));
    }

    [Fact]
    public void ReadsDistributionDefaults()
    {
      // Defaults are read on first access to this property.
      var defaults = _Client.GetRelease("Nimbus Platform", "1.0", "100").DefaultDistribution.Defaults;

      var assembly = defaults.Assemblies["Nimbus.Kernel.dll"];
      Assert.Equal(("1.0.0.100", "1.0.0.0", 40960L, "9f86d081884c7d65"), (assembly.FileVersion, assembly.AssemblyVersion, assembly.Size, assembly.Hash));

      var core = defaults.Databases["core"];
      Assert.Equal(("core", "Nimbus.Core.mdf", 1048576L), (core.Name, core.FileName, core.FileSize));
      // SchemaUrl keeps the relative path as written in the data, with schema.json rather than the
      // cached schema.min.json.
      Assert.Equal("databases/core/schema.json", core.SchemaUrl.OriginalString);
      Assert.Null(core.ItemsTreeUrl);

      Assert.Equal(2048, defaults.Files["default"].FileMetadata["web.config"].Size);

      var configs = defaults.Configs;
      // Each config document's root carries a source attribute naming its file, which shows the
      // four documents are not swapped.
      Assert.Equal("showconfig", configs.ShowConfig.DocumentElement.GetAttribute("source"));
      Assert.Equal("showconfig.normalized", configs.ShowConfigNormalized.DocumentElement.GetAttribute("source"));
      Assert.Equal("web.config", configs.Configuration.DocumentElement.GetAttribute("source"));
      Assert.Equal("web.config.normalized", configs.ConfigurationNormalized.DocumentElement.GetAttribute("source"));

      // The search defaults hold only a showconfig; the absent entries read as null instead of
      // throwing.
      var searchConfigs = _Client.GetRelease("Nimbus Search", "3.0", "300").DefaultDistribution.Defaults.Configs;
      Assert.NotNull(searchConfigs.ShowConfig);
      Assert.Null(searchConfigs.Configuration);
      Assert.Null(searchConfigs.FilesUrl);
    }

    [Fact]
    public void DownloadsFileSets()
    {
      var files = _Client.GetRelease("Nimbus Platform", "1.0", "100").DefaultDistribution.Defaults.Files;

      // The token's file lies inside the cache root, and the token is disposed after use.
      using (var token = files["default"].TryDownloadFiles())
      {
        Assert.StartsWith(_Service.CacheRoot, token.FilePath);
        AssertArchiveHoldsDefaultFiles(token.FilePath);
      }

      var outputPath = Path.Combine(_Service.CacheFolder, "files.zip");
      // This variant writes the archive to a chosen path and reports success with true.
      Assert.True(files["default"].TryDownloadFilesToFile(outputPath));
      AssertArchiveHoldsDefaultFiles(outputPath);

      // For the configs set both variants report failure, a null token and false, rather than
      // throwing.
      Assert.Null(files["configs"].TryDownloadFiles());
      Assert.False(files["configs"].TryDownloadFilesToFile(outputPath));
    }

    [Theory]
    [InlineData(nameof(AdvancedFluentServiceClientBuilder.WithoutCompression), nameof(CompressedDataSource))]
    [InlineData(nameof(AdvancedFluentServiceClientBuilder.WithoutMinifiedJson), nameof(MinifiedJsonDataSource))]
    [InlineData(nameof(AdvancedFluentServiceClientBuilder.WithoutCaching), nameof(CachedDataSource))]
    public void ReadsCatalogueWithALayerTurnedOff(string toggle, string removedLayer)
    {
      var builder = _Service.Builder();
      // Each toggle is a parameterless builder method called by name; its return value is ignored,
      // so the toggle must change this builder itself for Build to see it.
      typeof(AdvancedFluentServiceClientBuilder).GetMethod(toggle).Invoke(builder, null);
      var client = builder.Build();

      var release = client.GetRelease("Nimbus Platform", "1.0", "100");
      Assert.Equal("np", client.GetProduct("Nimbus Platform").Metadata.Alias);
      Assert.Equal("configuration", release.DefaultDistribution.Defaults.Configs.ShowConfig.DocumentElement.Name);
      using (var token = release.DefaultDistribution.Defaults.Files["default"].TryDownloadFiles())
      {
        AssertArchiveHoldsDefaultFiles(token.FilePath);
      }

      var layers = new List<string>();
      // The walk starts at the outermost source and follows OriginalSource; a source that is not
      // composed makes the cast give null and ends the loop.
      for (var source = ((ServiceClient)client).DataAccess.DataSource; source != null; source = (source as IComposedDataSource)?.OriginalSource)
      {
        layers.Add(source.GetType().Name);
      }

      // From outermost to innermost the order is minified JSON, cache, compression, remote;
      // turning one off drops it without reordering the rest.
      var all = new[] { nameof(MinifiedJsonDataSource), nameof(CachedDataSource), nameof(CompressedDataSource), nameof(RemoteDataSource) };
      Assert.Equal(all.Where(x => x != removedLayer), layers);
    }

    private static void AssertArchiveHoldsDefaultFiles(string path)
    {
      using (var archive = ZipFile.OpenRead(path))
      {
        // Entry names and their order must match exactly.
        Assert.Equal(new[] { "bin/Nimbus.Kernel.dll", "web.config" }, archive.Entries.Select(x => x.FullName));
      }
    }
  }
}
