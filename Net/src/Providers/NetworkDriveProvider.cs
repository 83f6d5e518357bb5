/*
 * Resolves UNC share links to an existing file in place, ignoring the target directory and
 * credentials.
 */
namespace Sitecore.Diagnostics.Net.Providers
{
  using System.IO;
  using System.Linq;
  using System.Threading.Tasks;
  using Sitecore.Diagnostics.Objects;

  internal class NetworkDriveProvider : IDownloadProvider
  {
    public async Task<DownloadInfo> DownloadAsync(string[] links, DirectoryInfo targetDirectory, Credentials credentials)
    {
      // Only links starting with two backslashes, such as \\host\share\a.zip, qualify.
      var localLinks = links.Where(x => x.StartsWith(@"\\"));
      foreach (var link in localLinks)
      {
        // \\host\share\a.zip#x is checked as \\host\share\a.zip, but the result keeps the full
        // link.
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
