/*
 * Exercises the client's on-disk cache against a private catalogue server. Each test builds
 * clients from its own CatalogueService and then inspects the files under CacheRoot. SetRevision
 * rewrites the served revision.json, so the next client that is built sees an update. Tests then
 * check which revision folder, .workingRevision marker and .deleteQueue files remain, and what
 * offline clients or a stopped server can still answer.
 */
using System;
using System.IO;
using System.Linq;
using Sitecore.Diagnostics.InfoService.Client;
using Sitecore.Diagnostics.InfoService.Client.Builder;
using Sitecore.Diagnostics.InfoService.Client.Data;
using Sitecore.Diagnostics.InfoService.Client.Prefetching;
using Xunit;

namespace Tests
{
  public class CacheTests : IDisposable
  {
    /// <summary>
    /// xUnit makes a new instance per test, so every test has its own data copy, cache folder and
    /// server, all removed by Dispose.
    /// </summary>
    private readonly CatalogueService _Service = new CatalogueService();

    public void Dispose() => _Service.Dispose();

    private string RevisionFolder(string revision) => Path.Combine(_Service.CacheRoot, revision);

    [Fact]
    public void FirstRunCachesTheCatalogueUnderItsRevision()
    {
      Assert.Equal(2, _Service.Build().GetProductNames().Count());

      // The marker holds the bare revision text, without the JSON quotes that revision.json has on
      // the server.
      Assert.Equal("SemDataVer-1.0.1", File.ReadAllText(Path.Combine(_Service.CacheRoot, ".workingRevision")));
      // Files are cached under .min.json names, though the data folder holds index.json and
      // metadata.json.
      Assert.True(File.Exists(Path.Combine(RevisionFolder("SemDataVer-1.0.1"), "index.min.json")));
      Assert.True(File.Exists(Path.Combine(RevisionFolder("SemDataVer-1.0.1"), "metadata.min.json")));
    }

    [Fact]
    public void OfflineClientsReadTheCache()
    {
      Assert.Equal(2, _Service.Build().GetVersions("Nimbus Platform").Count());

      // This offline client can answer only from what the online call above cached.
      var offline = _Service.Builder().SetOffline().Build();
      Assert.Equal("np", offline.GetProduct("Nimbus Platform").Metadata.Alias);
      var release = offline.GetRelease("Nimbus Platform", "1.0", "100");
      // Defaults were never fetched, so reading them throws, and the message names the missing
      // cached path.
      var error = Assert.Throws<ServiceNotAvailableException>(() => release.DefaultDistribution.Defaults);
      Assert.Contains("defaults/nimbus-platform.min.json", error.Message);

      // With the server stopped, a client that is not offline still answers from the working
      // revision.
      _Service.StopServer();
      Assert.Equal("Initial Release", _Service.Build().GetRelease("Nimbus Platform", "1.0", "100").Label);
    }

    [Fact]
    public void NoServiceAndNoWorkingRevisionFails()
    {
      // A fresh cache offers nothing to fall back to, so an offline client fails by the time
      // Products is read.
      Assert.Throws<ServiceNotAvailableException>(() => _Service.Builder().SetOffline().Build().Products);
    }

    [Fact]
    public void RevisionChangeMigratesOrDropsTheOldFolder()
    {
      // ToArray forces the read, so revision 1.0.1 is cached before the revision changes.
      _Service.Build().GetProductNames().ToArray();

      // A minor revision keeps the cached files but the index, so the old alias stays and the new
      // label is read.
      SetRevision("SemDataVer-1.0.2");
      // The server's alias becomes np2, which only a client starting from an empty folder will
      // read.
      File.WriteAllText(Path.Combine(_Service.DataFolder, "metadata.json"), "{\"Nimbus Platform\":{\"Alias\":\"np2\"},\"Nimbus Search\":{}}");
      var indexPath = Path.Combine(_Service.DataFolder, "index.json");
      File.WriteAllText(indexPath, File.ReadAllText(indexPath).Replace("Update-1", "Update-1 Hotfix"));

      var client = _Service.Build();
      Assert.Equal("Update-1 Hotfix", client.GetRelease("Nimbus Platform", "1.0", "110").Label);
      Assert.Equal("np", client.GetProduct("Nimbus Platform").Metadata.Alias);
      Assert.False(Directory.Exists(RevisionFolder("SemDataVer-1.0.1")));
      Assert.Equal("SemDataVer-1.0.2", File.ReadAllText(Path.Combine(_Service.CacheRoot, ".workingRevision")));

      // A new data version starts from an empty folder.
      SetRevision("SemDataVer-2.0.1");
      // Data version 2.0 differs from 1.0, so nothing is migrated and the server's np2 alias is
      // read.
      Assert.Equal("np2", _Service.Build().GetProduct("Nimbus Platform").Metadata.Alias);
      // Only the new revision folder is left, and no deletion markers remain for the dropped one.
      Assert.Equal(new[] { RevisionFolder("SemDataVer-2.0.1") }, Directory.GetDirectories(_Service.CacheRoot));
      Assert.Empty(Directory.GetFiles(_Service.CacheRoot, ".deleteQueue*"));
    }

    [Fact]
    public void CriticalDeleteQueueIsProcessedOnBuild()
    {
      // An empty file named .deleteQueueCritical- plus a folder name marks that folder under
      // CacheRoot for deletion; the nested sub folder shows the deletion is recursive.
      Directory.CreateDirectory(Path.Combine(_Service.CacheRoot, "broken", "sub"));
      File.WriteAllText(Path.Combine(_Service.CacheRoot, ".deleteQueueCritical-broken"), string.Empty);
      // A marker whose folder is already gone counts as done.
      File.WriteAllText(Path.Combine(_Service.CacheRoot, ".deleteQueueCritical-gone"), string.Empty);

      // Building alone, with no data request, processes the queue.
      _Service.Build();

      Assert.False(Directory.Exists(Path.Combine(_Service.CacheRoot, "broken")));
      Assert.Empty(Directory.GetFiles(_Service.CacheRoot, ".deleteQueue*"));
    }

    [Fact]
    public void FirstUsableCacheFolderCandidateIsUsed()
    {
      // A plain file named blocker makes blocker/cache impossible to create as a folder, so the
      // first candidate fails.
      var blocker = Path.Combine(_Service.CacheFolder, "blocker");
      File.WriteAllText(blocker, string.Empty);
      var unusable = Path.Combine(blocker, "cache");
      var usable = Path.Combine(_Service.CacheFolder, "second");

      _Service.Builder().WithCacheFolderCandidates(new[] { unusable, usable }).Build().GetProductNames().ToArray();
      Assert.True(File.Exists(Path.Combine(usable, "CacheVer-1.0", ".workingRevision")));

      Assert.Throws<InvalidOperationException>(() => _Service.Builder().WithCacheFolderCandidates(new[] { unusable }).Build());
    }

    /// <summary>
    /// Each level adds to the five JSON files every level caches: MetadataAndBasicData brings the
    /// configs and the core schema and script, and Full also adds the core items and the zipped
    /// file sets.
    /// </summary>
    [Theory]
    [InlineData(PrefetchLevel.MetadataOnly, "")]
    [InlineData(PrefetchLevel.MetadataAndBasicData, "configs/showconfig.normalized.xml configs/showconfig.xml configs/web.config.normalized.xml configs/web.config.xml databases/core/schema.min.json databases/core/script.sql")]
    [InlineData(PrefetchLevel.Full, "configs/showconfig.normalized.xml configs/showconfig.xml configs/web.config.normalized.xml configs/web.config.xml databases/core/items.min.json databases/core/schema.min.json databases/core/script.sql files/configs.zip files/default.zip")]
    public void PrefetchCachesWhatTheLevelNames(PrefetchLevel level, string levelResources)
    {
      _Service.Build().PrefetchDataRecursively(new PrefetchSettings(level));

      var folder = RevisionFolder("SemDataVer-1.0.1");
      // Relative paths with forward slashes in ordinal order keep the comparison independent of
      // the platform's separator and culture.
      var cached = Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
        .Select(x => Path.GetRelativePath(folder, x).Replace('\\', '/'))
        .OrderBy(x => x, StringComparer.Ordinal);
      var expected = "compatibility.min.json defaults/nimbus-platform.min.json defaults/nimbus-search.min.json index.min.json metadata.min.json " + levelResources;
      Assert.Equal(expected.Split(' ', StringSplitOptions.RemoveEmptyEntries).OrderBy(x => x, StringComparer.Ordinal), cached);
    }

    [Fact]
    public void SemanticDataVersionParsesPrefixLastDotAndRevision()
    {
      // The text after the exact, case-sensitive SemDataVer- prefix is split at its last dot:
      // 1.2.3 gives data version 1.2 and revision 3.
      var version = SemanticDataVersion.TryParse("SemDataVer-1.2.3");
      Assert.Equal(("1.2", 3), (version.DataVersion, version.IncrementalUpdateRevision));
      Assert.Equal("SemDataVer-1.2.3", version.ToString());
      Assert.Equal(new SemanticDataVersion("1.2", 3), version);

      // A lower-case prefix, no dot, an empty revision or a non-numeric one each give null rather
      // than throwing.
      Assert.Null(SemanticDataVersion.TryParse("semdataver-1.2.3"));
      Assert.Null(SemanticDataVersion.TryParse("SemDataVer-1"));
      Assert.Null(SemanticDataVersion.TryParse("SemDataVer-1."));
      Assert.Null(SemanticDataVersion.TryParse("SemDataVer-1.x"));
    }

    private void SetRevision(string revision)
    {
      File.WriteAllText(Path.Combine(_Service.DataFolder, "revision.json"), $"\"{revision}\"");
    }
  }
}
