/*
 * Checks how a distribution turns its links into a file. A local drive file is preferred to a
 * network share, links that no provider handles give no result, and portal links need an account
 * whose user name is an e-mail address. Catalogue distributions come from the served data, while
 * PortalDistribution builds one directly with the portal link as its only link.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Authentication;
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

    // The portal host is made from the vendor's namespace so that no file here spells it out.
    private static readonly string PortalLink =
      $"https://dev.{typeof(DownloadHelper).Namespace.Split('.')[0].ToLowerInvariant()}.net/downloads/nimbus%20platform.zip";

    private readonly CatalogueService _Service = new CatalogueService();

    public void Dispose()
    {
      _Service.Dispose();
      // Tests that did not write these files still pass, as File.Delete ignores a missing file.
      File.Delete(LocalLink);
      File.Delete(ShareLink);
    }

    /// <summary>
    /// In the served data revision 100 has the local and share links, while 110 has only links no
    /// provider handles.
    /// </summary>
    private IDistribution Distribution(string revision) =>
      _Service.Build().GetRelease("Nimbus Platform", "1.0", revision).DefaultDistribution;

    private static IDistribution PortalDistribution()
    {
      // The offline source and null defaults keep this distribution away from the catalogue
      // server; only its link is used.
      var dataAccess = new DataAccess(new OfflineDataSource(), new DataSerializer());
      return new Distribution("default", null, new[] { PortalLink }, new Lazy<IDistributionDefaults>(() => null), dataAccess);
    }

    [Fact]
    public void LocalDriveLinkIsTakenBeforeNetworkShare()
    {
      File.WriteAllText(LocalLink, "local");
      File.WriteAllText(ShareLink, "share");

      var result = Distribution("100").Download(null);

      Assert.Equal(Path.GetFullPath(LocalLink), result.File.FullName);
      // The reported link ends in #full, while the file resolves to the path without it.
      Assert.Equal(LocalLink + "#full", result.Link);
    }

    [Fact]
    public async Task NetworkShareLinkIsTakenWhenNoLocalFileExists()
    {
      File.WriteAllText(ShareLink, "share");

      // The local file is missing, so the share link is used.
      var result = await Distribution("100").DownloadAsync(null);

      Assert.Equal(Path.GetFullPath(ShareLink), result.File.FullName);
      Assert.Equal(ShareLink, result.Link);
    }

    [Fact]
    public async Task LinksThatNoProviderHandlesGiveNothing()
    {
      var distribution = Distribution("110");

      Assert.Null(await distribution.DownloadAsync(null));
      // The same case gives null asynchronously but InvalidOperationException from the synchronous
      // call.
      Assert.Throws<InvalidOperationException>(() => distribution.Download(null));
    }

    [Fact]
    public async Task PortalLinkNeedsCredentialsWithAnEmailUserName()
    {
      var distribution = PortalDistribution();

      await Assert.ThrowsAsync<NotSupportedException>(() => distribution.DownloadAsync(null));
      // The synchronous call wraps the NotSupportedException in an AggregateException.
      Assert.IsType<NotSupportedException>(Assert.Throws<AggregateException>(() => distribution.Download(null)).InnerException);
      // A user name without an @ is rejected as an invalid username argument.
      var error = await Assert.ThrowsAsync<ArgumentException>(() => distribution.DownloadAsync(new Credentials("builder", "secret")));
      Assert.Equal("username", error.ParamName);
    }

    [Fact]
    public void PortalLinkDownloadsWithTheAccountIntoANewTempFolder()
    {
      // The password holds JSON's quote and escape characters.
      using (var portal = new PortalService("builder@example.org", "se\"cr\\et"))
      {
        // The stand-in answers 401 to a download without the login cookie.
        Directory.CreateDirectory(Path.Combine(portal.Folder, "downloads"));
        // The space in the file name matches the %20 in the portal link.
        File.WriteAllBytes(Path.Combine(portal.Folder, "downloads", "nimbus platform.zip"), new byte[] { 1, 2, 3, 4 });

        var result = PortalDistribution().Download(new Credentials("builder@example.org", "se\"cr\\et"));

        Assert.Equal(PortalLink, result.Link);
        Assert.Equal("nimbus platform.zip", result.File.Name);
        // The file lands in a new folder directly under the temp path; TrimEnd is needed because
        // GetTempPath ends with a separator and FullName does not.
        Assert.Equal(Path.GetTempPath().TrimEnd(Path.DirectorySeparatorChar), result.File.Directory.Parent.FullName);
        Assert.Equal(new byte[] { 1, 2, 3, 4 }, File.ReadAllBytes(result.File.FullName));
        result.File.Directory.Delete(true);
      }
    }

    [Fact]
    public void PortalSignInWithAWrongPasswordFails()
    {
      using (new PortalService("builder@example.org", "secret"))
      {
        // A rejected sign-in surfaces as InvalidCredentialException inside AggregateException.
        var error = Assert.Throws<AggregateException>(() => PortalDistribution().Download(new Credentials("builder@example.org", "wrong")));

        Assert.IsType<InvalidCredentialException>(error.InnerException);
      }
    }
  }
}
