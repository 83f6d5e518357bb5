using System;

namespace Sitecore.Diagnostics.InfoService.Client.Data
{
  /// <summary>
  /// A file that has lifetime bounded to the lifetime of this token object.
  /// </summary>
  public interface IFileToken : IDisposable
  {
    /// <summary>
    /// Gets the file path.
    /// </summary>
    string FilePath { get; }
  }
}
