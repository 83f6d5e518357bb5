using System.Collections.Generic;
using JetBrains.Annotations;
using Sitecore.Diagnostics.InfoService.Client.Prefetching;
using Sitecore.Diagnostics.Objects;

namespace Sitecore.Diagnostics.InfoService.Client.Model.Defaults
{
  /// <summary>
  /// Defines a composite containing defaults.
  /// </summary>
  /// <remarks>
  /// Is a root class for "**.defaults.json".
  /// </remarks>
  public interface IDistributionDefaults : IRecursiveDataPrefetcher
  {
    /// <summary>
    /// The map of assembly filename -> assembly file metadata.
    /// </summary>
    [NotNull]
    IReadOnlyDictionary<string, AssemblyFile> Assemblies { get; }

    /// <summary>
    /// Gets the default configuration files.
    /// </summary>
    [NotNull]
    IDefaultConfiguration Configs { get; }

    /// <summary>
    /// Gets the dictionary of database filename -> database information. Includes Core, Master and Web by filenames listed below:
    /// <c>Sitecore.config command line tool</c>
    /// <list type="ordered">
    /// <item><c>core.mdf</c></item>
    /// <item><c>core.mdf.gz</c></item>
    /// <item><c>core.ldf</c></item>
    /// <item><c>core.ldf.gz</c></item>
    /// <item><c>master.mdf</c></item>
    /// <item><c>master.mdf.gz</c></item>
    /// <item><c>master.ldf</c></item>
    /// <item><c>master.ldf.gz</c></item>
    /// <item><c>web.mdf</c></item>
    /// <item><c>web.mdf.gz</c></item>
    /// <item><c>web.ldf</c></item>
    /// <item><c>web.ldf.gz</c></item>
    /// </list>
    /// <para>Single-exe tool (embedded dbs)</para>
    /// <list type="ordered">
    /// <item><c>sitecore.exe.core.mdf</c></item>
    /// <item><c>sitecore.exe.core.mdf.gz</c></item>
    /// <item><c>sitecore.exe.core.ldf</c></item>
    /// <item><c>sitecore.exe.core.ldf.gz</c></item>
    /// <item><c>sitecore.exe.master.mdf</c></item>
    /// <item><c>sitecore.exe.master.mdf.gz</c></item>
    /// <item><c>sitecore.exe.master.ldf</c></item>
    /// <item><c>sitecore.exe.master.ldf.gz</c></item>
    /// <item><c>sitecore.exe.web.mdf</c></item>
    /// <item><c>sitecore.exe.web.mdf.gz</c></item>
    /// <item><c>sitecore.exe.web.ldf</c></item>
    /// <item><c>sitecore.exe.web.ldf.gz</c></item>
    /// </list>
    /// </summary>
    [NotNull]
    IReadOnlyDictionary<string, IDefaultDatabaseInfo> Databases { get; }

    /// <summary>
    /// The dictionary of filename -> file set information.
    /// </summary>
    [NotNull]
    IReadOnlyDictionary<string, IDefaultFileSetInfo> Files { get; }
  }
}
