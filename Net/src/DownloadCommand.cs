/*
 * Sends one GET request with the Cookies string as the Cookie header and streams the response body
 * into a file in TargetDirectory. Link and TargetDirectory must be set before ExecuteAsync is
 * called, and the result pairs the written file with the link.
 */
namespace Sitecore.Diagnostics.Net
{
  using System;
  using System.IO;
  using System.Linq;
  using System.Net;
  using System.Threading.Tasks;
  using JetBrains.Annotations;
  using Sitecore.Diagnostics.Base;
  using Sitecore.Diagnostics.Objects;

  /// <summary>
  /// Downloads one link into the target directory, sending the given cookies.
  /// </summary>
  public class DownloadCommand
  {
    public string Link { get; set; }

    public string Cookies { get; set; }

    public DirectoryInfo TargetDirectory { get; set; }

    [NotNull]
    public async Task<DownloadInfo> ExecuteAsync()
    {
      Assert.ArgumentNotNullOrEmpty(Link, nameof(Link));
      Assert.ArgumentNotNull(TargetDirectory, nameof(TargetDirectory));

      var uri = new Uri(Link);
      var request = FormHelper.CreateGetRequest(uri);
      request.Headers[HttpRequestHeader.Cookie] = Cookies;

      // Create does nothing if the folder already exists.
      TargetDirectory.Create();
      // The file is named after the last URL segment, unescaped. For example,
      // ".../files/My%20File.zip" becomes "My File.zip", and an existing file with that name is
      // replaced by file.Create.
      var file = new FileInfo(Path.Combine(TargetDirectory.FullName, Uri.UnescapeDataString(uri.Segments.Last())));
      using (var response = await request.GetResponseAsync())
      using (var responseStream = response.GetResponseStream())
      using (var fileStream = file.Create())
      {
        await responseStream.CopyToAsync(fileStream);
      }

      // The FileInfo was made before the file was written, so without Refresh its Exists and
      // Length could still show the earlier state.
      file.Refresh();
      return new DownloadInfo(file, Link);
    }
  }
}
