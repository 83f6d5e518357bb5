using JetBrains.Annotations;
using System;

namespace Sitecore.Diagnostics.InfoService.Client.Data
{
  /// <summary>
  /// The token of a file descriptor.
  /// </summary>
  /// <seealso cref="System.IDisposable" />
  public interface IFileToken : IDisposable
  {
    /// <summary>
    /// Gets the file path.
    /// </summary>
    [NotNull]
    string FilePath { get; }
  }
}
