/*
 * Gives mutual exclusion across processes through a lock file. The constructor blocks until it
 * opens the file with FileShare.None or the timeout runs out. The open stream is the lock and is
 * held until Dispose closes it. Sharing and lock violations are retried every RetryIntervalMs,
 * while any other IOException ends the attempt at once. Dispose leaves the file in place, so later
 * locks reuse it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Abstractions;
using System.Threading;
using JetBrains.Annotations;
using Sitecore.Diagnostics.Base;

namespace Sitecore.Diagnostics.InfoService.Client.Data
{
  public class FileLock : IDisposable
  {
    [NotNull]
    private IFileSystem FileSystem { get; }

    private int RetryIntervalMs { get; }

    [NotNull]
    private Stream Stream { get; }

    public FileLock([NotNull] string lockFilePath, int timeoutMs, [NotNull] IFileSystem fileSystem,
      int retryIntervalMs = 100)
    {
      Assert.ArgumentNotNullOrEmpty(lockFilePath, nameof(lockFilePath));

      if (timeoutMs < 0)
      {
        throw new ArgumentOutOfRangeException(nameof(timeoutMs), timeoutMs, "Timeout should be not less than zero.");
      }
      Assert.ArgumentNotNull(fileSystem, nameof(fileSystem));
      if (retryIntervalMs < 0)
      {
        throw new ArgumentOutOfRangeException(nameof(retryIntervalMs), retryIntervalMs,
          "Interval should be not less than zero.");
      }

      FileSystem = fileSystem;
      RetryIntervalMs = retryIntervalMs;
      // The properties are set before this call because the retry loop reads FileSystem and
      // RetryIntervalMs.
      Stream = TryObtainStreamLock(lockFilePath, timeoutMs);
    }

    public void Dispose()
    {
      Stream.Dispose();
    }

    [NotNull]
    private Stream TryObtainStreamLock([NotNull] string lockFilePath, int timeoutMs)
    {
      var sw = Stopwatch.StartNew();
      // Elapsed time is checked before each attempt, so a timeout of 0 throws without trying to
      // open. With 100 ms waits and a 1000 ms timeout, roughly ten attempts fit.
      while (sw.ElapsedMilliseconds < timeoutMs)
      {
        Stream stream;
        try
        {
          IFileInfo lockFileInfo = FileSystem.FileInfo.FromFileName(lockFilePath);
          lockFileInfo.Directory?.Create();
          stream = lockFileInfo.Open(FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
        }
        catch (IOException e)
        {
          // The low 16 bits hold the Win32 error code; 0x20 is a sharing violation and 0x21 a lock
          // violation, the two cases worth retrying. Elsewhere the raw errno is kept, and a held
          // lock gives EWOULDBLOCK (11 on Linux).
          long hr = e.HResult & 0xFFFF;
          if (hr == 0x20 || hr == 0x21 || (!OperatingSystem.IsWindows() && hr == 11))
          {
            Thread.Sleep(RetryIntervalMs);
            continue;
          }

          throw;
        }
        return stream;
      }

      throw new InvalidOperationException($"Unable to obtain file lock. Timeout in ms: {timeoutMs}, file path: {lockFilePath}");
    }
  }
}
