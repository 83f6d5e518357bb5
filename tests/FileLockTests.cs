/*
 * Checks that a held FileLock makes a second lock on the same path throw InvalidOperationException
 * once its wait times out, that the path can be locked again after release, and that
 * FsCleanupGuard removes the random folder.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using Sitecore.Diagnostics.InfoService.Client.Data;
using Xunit;

namespace Tests
{
  public class FileLockTests
  {
    [Fact]
    public void HeldLockMakesAnotherWaitUntilTimeout()
    {
      var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "resource.lock");
      var fileSystem = new FileSystem();
      using (new FsCleanupGuard(Path.GetDirectoryName(path), false, fileSystem))
      {
        using (new FileLock(path, 1000, fileSystem))
        {
          Assert.Throws<InvalidOperationException>(() => new FileLock(path, 300, fileSystem, 50));
        }

        new FileLock(path, 300, fileSystem).Dispose();
      }

      Assert.False(Directory.Exists(Path.GetDirectoryName(path)));
    }
  }
}
