/*
 * Deletes a file or a whole directory tree when disposed, unless DisableCleanup was called since
 * construction or since the last EnableCleanup. Deletion goes through TryDelete, so an IOException
 * during cleanup is swallowed rather than thrown from Dispose.
 */
using System;
using System.IO.Abstractions;
using JetBrains.Annotations;
using Sitecore.Diagnostics.Base;
using Sitecore.Diagnostics.InfoService.Client.Helpers;

namespace Sitecore.Diagnostics.InfoService.Client.Data
{
  public class FsCleanupGuard : IDisposable
  {
    #region Private deps

    private bool CleanupDisabled { get; set; }

    [NotNull]
    private IFileSystem FileSystem { get; }

    private bool IsFile { get; }

    [NotNull]
    private string Path { get; }

    #endregion

    public FsCleanupGuard([NotNull] string path, bool isFile, [NotNull] IFileSystem fileSystem)
    {
      Assert.ArgumentNotNullOrEmpty(path, nameof(path));
      Assert.ArgumentNotNull(fileSystem, nameof(fileSystem));

      Path = path;
      IsFile = isFile;
      FileSystem = fileSystem;
    }

    public void DisableCleanup()
    {
      CleanupDisabled = true;
    }

    public void Dispose()
    {
      if (CleanupDisabled)
        return;

      if (IsFile)
      {
        FileSystem.File.TryDelete(Path);
      }
      else
      {
        // The delete is recursive, so the directory goes with everything inside it.
        FileSystem.Directory.TryDelete(Path, true);
      }
    }

    public void EnableCleanup()
    {
      CleanupDisabled = false;
    }
  }
}
