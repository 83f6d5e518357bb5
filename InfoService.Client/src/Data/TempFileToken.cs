/*
 * Names a file that is deleted when the token is disposed. The FsCleanupGuard it owns is never
 * disabled, so every Dispose attempts the delete, and an IOException during it is swallowed.
 */
using System.IO.Abstractions;
using JetBrains.Annotations;
using Sitecore.Diagnostics.Base;

namespace Sitecore.Diagnostics.InfoService.Client.Data
{
  public class TempFileToken : IFileToken
  {
    #region Private deps

    [NotNull]
    private FsCleanupGuard FileCleanupGuard { get; }

    #endregion

    #region Public properties

    public string FilePath { get; }

    #endregion

    public TempFileToken([NotNull] string filePath, [NotNull] IFileSystem fileSystem)
    {
      Assert.ArgumentNotNullOrEmpty(filePath, nameof(filePath));
      Assert.ArgumentNotNull(fileSystem, nameof(fileSystem));

      FilePath = filePath;
      FileCleanupGuard = new FsCleanupGuard(filePath, true, fileSystem);
    }

    #region IDisposable

    public void Dispose()
    {
      FileCleanupGuard.Dispose();
    }

    #endregion
  }
}
