using Sitecore.Diagnostics.InfoService.Client.Model.Defaults.Prefetching;
using JetBrains.Annotations;

namespace Sitecore.Diagnostics.InfoService.Client.Prefetching
{
  /// <summary>
  /// Represents anything that can fetch all its data from repository, including recursive -> dependant data
  /// </summary>
  public class PrefetchSettings
  {
    /// <summary>
    /// Gets the configs settings.
    /// </summary>
    /// <value>
    /// The configs settings.
    /// </value>
    [NotNull]
    public ConfigInfoPrefetchSettings Configs { get; }

    /// <summary>
    /// Gets the database information prefetch settings.
    /// </summary>
    /// <value>
    /// The database information prefetch settings.
    /// </value>
    [NotNull]
    public DatabaseInfoPrefetchSettings DatabaseInfo { get; }

    /// <summary>
    /// Gets the file set information prefetch settings.
    /// </summary>
    /// <value>
    /// The file set information prefetch settings.
    /// </value>
    [NotNull]
    public FileSetInfoPrefetchSettings FileSetInfo { get; }

    /// <summary>
    /// Gets a value indicating whether to prefetch metadata.
    /// Currently always set to true.
    /// </summary>
    /// <value>
    ///   <c>true</c> if metadata should be prefetched; otherwise, <c>false</c>.
    /// </value>
    public bool Metadata => true;

    /// <summary>
    /// Initializes a new instance of the <see cref="PrefetchSettings"/> class.
    /// </summary>
    /// <param name="level">The level.</param>
    public PrefetchSettings(PrefetchLevel level)
    {
      Configs = ConfigInfoPrefetchSettings.FromLevel(level);
      DatabaseInfo = DatabaseInfoPrefetchSettings.FromLevel(level);
      FileSetInfo = FileSetInfoPrefetchSettings.FromLevel(level);
    }
  }
}
