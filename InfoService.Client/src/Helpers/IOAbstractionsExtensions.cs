/*
 * Delete helpers over System.IO.Abstractions. DeleteIfExists checks for existence first and lets
 * delete errors propagate. TryDelete wraps it and reports an IOException as false. Argument
 * assertions run before the try, so a bad path still throws.
 */
using System.IO;
using System.IO.Abstractions;
using JetBrains.Annotations;
using Sitecore.Diagnostics.Base;

namespace Sitecore.Diagnostics.InfoService.Client.Helpers
{
  public static class IOAbstractionsExtensions
  {
    #region throwing versions

    public static void DeleteIfExists([NotNull] this IFile fileBase, [NotNull] string filePath)
    {
      Assert.ArgumentNotNull(fileBase, nameof(fileBase));
      Assert.ArgumentNotNullOrEmpty(filePath, nameof(filePath));

      if (fileBase.Exists(filePath))
      {
        fileBase.Delete(filePath);
      }
    }

    public static void DeleteIfExists([NotNull] this IDirectory directoryBase, [NotNull] string directoryPath, bool recursive)
    {
      Assert.ArgumentNotNull(directoryBase, nameof(directoryBase));
      Assert.ArgumentNotNullOrEmpty(directoryPath, nameof(directoryPath));

      // Checking first turns a missing directory into a no-op instead of the
      // DirectoryNotFoundException that Delete would raise.
      if (directoryBase.Exists(directoryPath))
      {
        directoryBase.Delete(directoryPath, recursive);
      }
    }

    #endregion

    public static bool TryDelete([NotNull] this IFile fileBase, [NotNull] string filePath)
    {
      Assert.ArgumentNotNull(fileBase, nameof(fileBase));
      Assert.ArgumentNotNullOrEmpty(filePath, nameof(filePath));

      // Only IOException and its subclasses map to false; an UnauthorizedAccessException, for
      // example, still propagates.
      try
      {
        fileBase.DeleteIfExists(filePath);
      }
      catch (IOException)
      {
        return false;
      }

      return true;
    }

    public static bool TryDelete([NotNull] this IDirectory directoryBase, [NotNull] string directoryPath, bool recursive)
    {
      Assert.ArgumentNotNull(directoryBase, nameof(directoryBase));
      Assert.ArgumentNotNullOrEmpty(directoryPath, nameof(directoryPath));

      try
      {
        // With recursive false, a non-empty directory raises an IOException, which comes back here
        // as false.
        directoryBase.DeleteIfExists(directoryPath, recursive);
      }
      catch (IOException)
      {
        return false;
      }

      return true;
    }
  }
}
