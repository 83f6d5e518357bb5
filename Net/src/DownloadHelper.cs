/*
 * Chooses how to fetch a set of links by trying three providers in a fixed order: local drive,
 * network drive, then developer portal. Each provider gets the same new folder under the temp path
 * and the optional credentials.
 */
namespace Sitecore.Diagnostics.Net
{
  using System.IO;
  using System.Threading.Tasks;
  using JetBrains.Annotations;
  using Sitecore.Diagnostics.Base;
  using Sitecore.Diagnostics.Net.Providers;
  using Sitecore.Diagnostics.Objects;

  public static class DownloadHelper
  {
    [NotNull]
    private static readonly IDownloadProvider[] Providers =
      {
        new LocalDriveProvider(),
        new NetworkDriveProvider(),
        new DeveloperPortalProvider()
      };

    /// <summary>
    /// Asks each provider in turn; the first non-null result wins, and null means that no provider
    /// handles the links.
    /// </summary>
    [ItemCanBeNull]
    public static async Task<DownloadInfo> DownloadAsync([NotNull] string[] links, [CanBeNull] Credentials credentials)
    {
      Assert.ArgumentNotNull(links, nameof(links));

      // A random name under the temp path gives each call its own folder. The folder is only named
      // here, not created.
      var targetDirectory = new DirectoryInfo(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
      foreach (var provider in Providers)
      {
        // Providers are awaited one after another, so a later provider runs only after every
        // earlier one has returned null.
        var result = await provider.DownloadAsync(links, targetDirectory, credentials);
        if (result != null)
        {
          return result;
        }
      }

      return null;
    }
  }
}
