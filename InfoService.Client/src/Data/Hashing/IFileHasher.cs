using JetBrains.Annotations;
using System.IO;

namespace Sitecore.Diagnostics.InfoService.Client.Data.Hashing
{
  /// <summary>
  /// Defines an API to calculate a file hash.
  /// </summary>
  public interface IFileHasher
  {
    /// <summary>
    /// Calculates the hash of the stream.
    /// </summary>
    [NotNull]
    string CalculateHash([NotNull] Stream fileStream);
  }
}
