using JetBrains.Annotations;
using Sitecore.Diagnostics.Base;

namespace Sitecore.Diagnostics.InfoService.Client.Data.DataSource.Caching
{
  /// <summary>
  /// A token of a file in the cache; disposing it leaves the file in place for later reads.
  /// </summary>
  public class CachedFileToken : IFileToken
  {
    public string FilePath { get; }

    public CachedFileToken([NotNull] string filePath)
    {
      Assert.ArgumentNotNullOrEmpty(filePath, nameof(filePath));

      FilePath = filePath;
    }

    public void Dispose()
    {
    }
  }
}
