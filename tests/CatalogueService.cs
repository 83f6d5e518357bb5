/*
 * Copies the data folder deployed beside the test binaries under a random temp root, creates an
 * empty cache folder, and starts a CatalogueServer on a free loopback port. Tests may change the
 * copy and read the cache freely, and Dispose deletes the whole root.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using CatalogueStandIn;
using Sitecore.Diagnostics.InfoService.Client;
using Sitecore.Diagnostics.InfoService.Client.Builder;

namespace Tests
{
  /// <summary>
  /// The catalogue stand-in serving a temp copy of its data folder, and a temp cache folder.
  /// </summary>
  public sealed class CatalogueService : IDisposable
  {
    private readonly string _Root = Path.Combine(Path.GetTempPath(), "catalogue-tests", Path.GetRandomFileName());
    private CatalogueServer _Server;

    public CatalogueService()
    {
      CopyFolder(Path.Combine(AppContext.BaseDirectory, "data"), DataFolder);
      Directory.CreateDirectory(CacheFolder);
      // Binding port 0 lets the operating system choose a free port, which is released again for
      // the server to take.
      var listener = new TcpListener(IPAddress.Loopback, 0);
      listener.Start();
      var port = ((IPEndPoint)listener.LocalEndpoint).Port;
      listener.Stop();
      _Server = new CatalogueServer(DataFolder, port).Start();
      ServiceUri = _Server.ServiceUri;
    }

    public string DataFolder => Path.Combine(_Root, "data");

    public string CacheFolder => Path.Combine(_Root, "cache");

    public string CacheRoot => Path.Combine(CacheFolder, "CacheVer-1.0");

    public Uri ServiceUri { get; }

    public AdvancedFluentServiceClientBuilder Builder()
    {
      // Clients use this cache folder and server, so no test touches a shared cache or another
      // service.
      return ServiceClientBuilder.Create().WithCustomCacheFolder(CacheFolder).AsAdvanced().WithCustomServiceUri(ServiceUri);
    }

    public IServiceClient Build() => Builder().Build();

    public void StopServer()
    {
      // The null check lets a test stop the server early and lets Dispose call this again.
      _Server?.Dispose();
      _Server = null;
    }

    public void Dispose()
    {
      StopServer();
      Directory.Delete(_Root, true);
    }

    private static void CopyFolder(string source, string target)
    {
      foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
      {
        var targetFile = Path.Combine(target, Path.GetRelativePath(source, file));
        Directory.CreateDirectory(Path.GetDirectoryName(targetFile));
        File.Copy(file, targetFile);
      }
    }
  }
}
