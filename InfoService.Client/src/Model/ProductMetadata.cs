namespace Sitecore.Diagnostics.InfoService.Client.Model
{
  using System.Collections.Generic;
  using JetBrains.Annotations;

  /// <summary>
  /// Defines the Alias Map entity
  /// </summary>
  /// <remarks>
  /// Defines Alias Map as 'metadata.json' file
  /// </remarks>
  /// <example>
  /// Example json:
  /// <code>
  /// "XA":
  /// {
  ///     "DefaultPackage": "package_6.6",
  ///     "Alias": "sxa"
  /// }
  /// </code>
  /// </example>
  public class ProductMetadata : Dictionary<string, string>
  {
    /// <summary>
    /// Gets the alias.
    /// </summary>
    /// <value>
    /// The alias.
    /// </value>
    [CanBeNull]
    public string Alias => GetValueOrNull("Alias");

    /// <summary>
    /// Gets the default package.
    /// </summary>
    /// <value>
    /// The default package.
    /// </value>
    [CanBeNull]
    public string DefaultPackage => GetValueOrNull("DefaultPackage");

    /// <summary>
    /// Missing keys yield null instead of throwing, so Alias and DefaultPackage are null when the
    /// metadata entry omits them.
    /// </summary>
    [CanBeNull]
    private string GetValueOrNull([NotNull] string key)
    {
      string value;
      return TryGetValue(key, out value) ? value : null;
    }
  }
}
