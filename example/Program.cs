// Reads a catalogue through the client: Example SERVICE_URI CACHE_FOLDER
using System;
using System.IO;
using System.Linq;
using Sitecore.Diagnostics.InfoService.Client;
using Sitecore.Diagnostics.InfoService.Client.Builder;
using Sitecore.Diagnostics.InfoService.Client.Model.Defaults;
using Sitecore.Diagnostics.InfoService.Client.Prefetching;
using Sitecore.Diagnostics.Objects;

namespace Example
{
  public static class Program
  {
    public static void Main(string[] args)
    {
      // The service URI comes from args[0] and the cache folder from args[1]. With fewer than two
      // arguments, reading args throws IndexOutOfRangeException.
      var client = ServiceClientBuilder.Create()
        .WithCustomCacheFolder(args[1])
        .AsAdvanced()
        .WithCustomServiceUri(new Uri(args[0]))
        .Build();

      foreach (var productName in client.GetProductNames())
      {
        var versions = client.GetVersions(productName).Select(x => x.MajorMinor);
        Console.WriteLine($"{productName}: versions {string.Join(", ", versions)}; releases {string.Join(", ", client.GetReleaseNames(productName))}");
      }

      // A release is looked up either by product name with a major.minor string and a revision
      // string, or by product name with a whole version object; the version here prints as "3.0.0
      // rev. 300".
      var platform = client.GetRelease("Nimbus Platform", "1.0", "110");
      var search = client.GetRelease("Nimbus Search", new SitecoreVersion(3, 0, 0, 300));
      Console.WriteLine($"{search.ProductName} {search.Version} ({search.Label}, {search.Date:yyyy-MM-dd}) is compatible with {platform.ProductName} {platform.Version}: {search.IsCompatible(platform)}");

      // The default distribution's defaults supply assemblies, databases, named file sets and the
      // parsed configuration documents read below.
      var defaults = platform.DefaultDistribution.Defaults;
      Console.WriteLine($"Assemblies: {string.Join(", ", defaults.Assemblies.Select(x => $"{x.Key} {x.Value.FileVersion}"))}");
      Console.WriteLine($"Databases: {string.Join(", ", defaults.Databases.Values.Select(x => $"{x.Name} {x.FileName}"))}");
      var fileSet = defaults.Files["default"];
      Console.WriteLine($"File set '{fileSet.Name}': {string.Join(", ", fileSet.FileMetadata.Select(x => $"{x.Key} {x.Value.Size} bytes"))}");
      Console.WriteLine($"Show config root: {defaults.Configs.ShowConfig.DocumentElement.Name}");

      // The file set's archive is written into the same cache folder that the client was given.
      var archivePath = Path.Combine(args[1], "default-files.zip");
      fileSet.TryDownloadFilesToFile(archivePath);
      Console.WriteLine($"File set archive saved to {archivePath} ({new FileInfo(archivePath).Length} bytes)");

      client.PrefetchDataRecursively(new PrefetchSettings(PrefetchLevel.Full));
      Console.WriteLine("Prefetched the whole catalogue at the Full level.");
    }
  }
}
