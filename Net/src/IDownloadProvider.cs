/*
 * Declares an asynchronous contract for resolving one of several links to a file, given a target
 * directory and optional credentials.
 */
namespace Sitecore.Diagnostics.Net
{
  using System.IO;
  using System.Threading.Tasks;
  using JetBrains.Annotations;
  using Sitecore.Diagnostics.Objects;

  internal interface IDownloadProvider
  {
    /// <summary>
    /// The returned task itself is marked not null.
    /// </summary>
    [NotNull]
    Task<DownloadInfo> DownloadAsync([NotNull] string[] links, [NotNull] DirectoryInfo targetDirectory, [CanBeNull] Credentials credentials);
  }
}
