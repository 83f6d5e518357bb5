/*
 * Resolves drive-letter links to an existing local file in place, ignoring the target directory
 * and credentials.
 */
namespace Sitecore.Diagnostics.Net.Providers
{
  using System.IO;
  using System.Linq;
  using System.Threading.Tasks;
  using Sitecore.Diagnostics.Objects;

  internal class LocalDriveProvider : IDownloadProvider
  {
    public async Task<DownloadInfo> DownloadAsync(string[] links, DirectoryInfo targetDirectory, Credentials credentials)
    {
      // Only links longer than two characters with a colon second, such as C:\a.zip, qualify.
      var localLinks = links.Where(x => (x.Length > 2) && (x[1] == ':'));
      foreach (var link in localLinks)
      {
        // C:\a.zip#x is checked as C:\a.zip, but the result keeps the full link.
        var sharpIndex = link.IndexOf('#');
        var path = sharpIndex >= 0 ? link.Substring(0, sharpIndex) : link;
        if (File.Exists(path))
        {
          return await Task.FromResult(new DownloadInfo(new FileInfo(path), link));
        }
      }

      // Null means no qualifying link existed.
      return await Task.FromResult<DownloadInfo>(null);
    }
  }
}
