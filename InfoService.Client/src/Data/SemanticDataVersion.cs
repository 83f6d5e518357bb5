/*
 * Value object for version text made of the prefix, a data version, a dot and an integer revision.
 * TryParse turns such text into an instance and ToString writes it back. Equality compares both
 * parts, with the string compared ordinally.
 */
using System;
using JetBrains.Annotations;
using Sitecore.Diagnostics.Base;

namespace Sitecore.Diagnostics.InfoService.Client.Data
{
  public class SemanticDataVersion
  {
    [NotNull]
    public const string Prefix = "SemDataVer-";

    private const char PartsDelimiter = '.';

    #region Public properties

    [NotNull]
    public string DataVersion { get; }

    public int IncrementalUpdateRevision { get; }

    #endregion

    public SemanticDataVersion([NotNull] string dataVersion, int incrementalUpdateRevision)
    {
      Assert.ArgumentNotNullOrEmpty(dataVersion, nameof(dataVersion));

      DataVersion = dataVersion;
      IncrementalUpdateRevision = incrementalUpdateRevision;
    }

    [CanBeNull]
    public static SemanticDataVersion TryParse([NotNull] string value)
    {
      Assert.ArgumentNotNullOrEmpty(value, nameof(value));

      if (!value.StartsWith(Prefix, StringComparison.Ordinal))
      {
        return null;
      }

      string versionStr = value.Substring(Prefix.Length);

      // The last dot splits the parts, so the data version may itself contain dots:
      // "SemDataVer-9.0.1" gives "9.0" and revision 1. Text with no dot, or ending in the dot,
      // returns null.
      int pos = versionStr.LastIndexOf(PartsDelimiter);
      if (pos < 0 || pos >= versionStr.Length - 1)
      {
        return null;
      }

      // int.TryParse accepts a leading sign and surrounding whitespace here, so "-2" is a valid
      // revision, while a value that overflows int returns null.
      if (!int.TryParse(versionStr.Substring(pos + 1), out var revision))
      {
        return null;
      }

      // The data part is trimmed; an empty one returns null.
      string dataVersion = versionStr.Substring(0, pos).Trim();
      if (dataVersion.Length == 0)
      {
        return null;
      }

      return new SemanticDataVersion(dataVersion, revision);
    }

    #region Object overrides

    public override bool Equals(object obj)
    {
      var other = obj as SemanticDataVersion;
      if (other == null)
      {
        return false;
      }

      if (ReferenceEquals(this, other))
      {
        return true;
      }

      return DataVersion.Equals(other.DataVersion, StringComparison.Ordinal) &&
             IncrementalUpdateRevision == other.IncrementalUpdateRevision;
    }

    /// <summary>
    /// Equal instances share DataVersion and revision, so they hash alike; the shift and OR only
    /// mix the two parts.
    /// </summary>
    public override int GetHashCode() => DataVersion.GetHashCode() << 8 | IncrementalUpdateRevision;

    public override string ToString()
    {
      return $"{Prefix}{DataVersion}{PartsDelimiter}{IncrementalUpdateRevision}";
    }
    #endregion
  }
}
