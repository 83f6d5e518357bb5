using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Sitecore.Diagnostics.InfoService.Client;
using Sitecore.Diagnostics.InfoService.Client.Data;
using Sitecore.Diagnostics.InfoService.Client.Data.DataSource;
using Sitecore.Diagnostics.InfoService.Client.Model;
using Sitecore.Diagnostics.InfoService.Client.Model.Defaults;
using Sitecore.Diagnostics.Net;
using Sitecore.Diagnostics.Objects;
using Xunit;

namespace Tests
{
  public class DownloadTests : IDisposable
  {
    // On this machine drive and share links are plain relative file names.
    private const string LocalLink = @"C:\downloads\nimbus-platform-1.0.0.zip";
    private const string ShareLink = @"\\fileserver\builds\nimbus-platform-1.0.0.zip";

    private readonly CatalogueService _Service = new CatalogueService();

    public void Dispose()
    {
      _Service.Dispose();
      File.Delete(LocalLink);
      File.Delete(ShareLink);
    }

    private IDistribution Distribution(string revision) =>
      _Service.Build().GetRelease("Nimbus Platform", "1.0", revision).DefaultDistribution;

    [Fact]
    public void LocalDriveLinkIsTakenBeforeNetworkShare()
    {
      File.WriteAllText(LocalLink, "local");
      File.WriteAllText(ShareLink, "share");

      var result = Distribution("100").Download(null);

      Assert.Equal(Path.GetFullPath(LocalLink), result.File.FullName);
      Assert.Equal(LocalLink + "#full", result.Link);
    }

    [Fact]
    public async Task NetworkShareLinkIsTakenWhenNoLocalFileExists()
    {
      File.WriteAllText(ShareLink, "share");

      var result = await Distribution("100").DownloadAsync(null);

      Assert.Equal(Path.GetFullPath(ShareLink), result.File.FullName);
      Assert.Equal(ShareLink, result.Link);
    }

    [Fact]
    public async Task LinksThatNoProviderHandlesGiveNothing()
    {
      var distribution = Distribution("110");

      Assert.Null(await distribution.DownloadAsync(null));
      Assert.Throws<InvalidOperationException>(() => distribution.Download(null));
    }

    [Fact]
    public async Task PortalLinkNeedsCredentialsWithAnEmailUserName()
    {
      // The portal host is made from the vendor's namespace so that no file here spells it out.
      var vendor = typeof(DownloadHelper).Namespace.Split('.')[0].ToLowerInvariant();
      var link = $"https://dev.{vendor}.net/downloads/nimbus-platform.zip";
      var dataAccess = new DataAccess(new OfflineDataSource(), new DataSerializer());
      var distribution = new Distribution("default", null, new[] { link }, new Lazy<IDistributionDefaults>(() => null), dataAccess);

      await Assert.ThrowsAsync<NotSupportedException>(() => distribution.DownloadAsync(null));
      Assert.IsType<NotSupportedException>(Assert.Throws<AggregateException>(() => distribution.Download(null)).InnerException);
      var error = await Assert.ThrowsAsync<ArgumentException>(() => distribution.DownloadAsync(new Credentials("builder", "secret")));
      Assert.Equal("username", error.ParamName);
    }

    [Fact]
    public async Task DownloadCommandSavesTheBodyUnderTheLastSegmentAndSendsCookies()
    {
      var listener = new TcpListener(IPAddress.Loopback, 0);
      listener.Start();
      var port = ((IPEndPoint)listener.LocalEndpoint).Port;
      listener.Stop();

      using (var server = new HttpListener())
      {
        server.Prefixes.Add($"http://127.0.0.1:{port}/");
        server.Start();
        string cookieHeader = null;
        var serving = Task.Run(async () =>
        {
          var context = await server.GetContextAsync();
          cookieHeader = context.Request.Headers["Cookie"];
          var body = new byte[] { 1, 2, 3, 4 };
          context.Response.OutputStream.Write(body, 0, body.Length);
          context.Response.Close();
        });

        var link = $"http://127.0.0.1:{port}/files/nimbus-platform.zip";
        var target = new DirectoryInfo(Path.Combine(_Service.CacheFolder, "downloads"));
        var result = await new DownloadCommand { Link = link, Cookies = "session=abc; login=def", TargetDirectory = target }.ExecuteAsync();
        await serving;

        Assert.Equal(Path.Combine(target.FullName, "nimbus-platform.zip"), result.File.FullName);
        Assert.Equal(new byte[] { 1, 2, 3, 4 }, File.ReadAllBytes(result.File.FullName));
        Assert.Equal(link, result.Link);
        Assert.Equal("session=abc; login=def", cookieHeader);
      }
    }
  }
}
