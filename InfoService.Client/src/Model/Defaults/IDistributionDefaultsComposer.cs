using JetBrains.Annotations;
using Sitecore.Diagnostics.InfoService.Client.Data;
using System;

namespace Sitecore.Diagnostics.InfoService.Client.Model.Defaults
{
  /// <summary>
  /// Composes distribution defaults from the specified sources
  /// </summary>
  public interface IDistributionDefaultsComposer
  {
    /// <summary>
    /// Creates the specified distribution defaults lazy. May be used to generate a collection of defaults lazily.
    /// </summary>
    /// <param name="defaultsUri">The defaults URI.</param>
    /// <param name="dataAccess">The data access.</param>
    [NotNull, ItemNotNull]
    Lazy<IDistributionDefaults> CreateDistributionDefaultsLazy([NotNull] Uri defaultsUri, [NotNull] IDataAccess dataAccess);
  }
}
