/*
 * Helpers that download a file set's files URL through its data source and report a missing URL as
 * null or false instead of throwing.
 */
using JetBrains.Annotations;
using Sitecore.Diagnostics.Base;
using Sitecore.Diagnostics.InfoService.Client.Data;

namespace Sitecore.Diagnostics.InfoService.Client.Model.Defaults
{
  public static class DefaultFileSetInfoExtensions
  {
    [CanBeNull]
    [PublicAPI]
    [Pure]
    public static IFileToken TryDownloadFiles([NotNull] this IDefaultFileSetInfo setInfo)
    {
      Assert.ArgumentNotNull(setInfo, nameof(setInfo));
      var url = setInfo.FilesUrl;
      if (url == null)
      {
        return null;
      }
      // Goes through DataAccess.DataSource, not the TouchResource path used by prefetching.
      return setInfo.DataAccess.DataSource.DownloadFile(url);
    }

    [PublicAPI]
    public static bool TryDownloadFilesToFile([NotNull] this IDefaultFileSetInfo setInfo, [NotNull] string outputFilePath)
    {
      Assert.ArgumentNotNull(setInfo, nameof(setInfo));
      Assert.ArgumentNotNullOrEmpty(outputFilePath, nameof(outputFilePath));

      var url = setInfo.FilesUrl;
      if (url == null)
      {
        return false;
      }
      // Returns true once DownloadToFile returns; a failed download is not turned into false here.
      setInfo.DataAccess.DataSource.DownloadToFile(url, outputFilePath);
      return true;
    }
  }
}
