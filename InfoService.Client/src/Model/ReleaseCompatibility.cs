namespace Sitecore.Diagnostics.InfoService.Client.Model
{
  using System.Collections.Generic;

  /// <summary>
  /// Dictionary of compatible releases
  /// </summary>
  /// <remarks>    
  /// Example json/xml for version 6.5.0:
  /// <code>
  ///  "6.5.0":
  /// {
  ///     "rev._130100":
  ///     {
  ///         "sxa": ["1.0.2, "1.0.1"]
  ///     },
  ///     "rev._142409":
  ///     {
  ///         "sxa":  ["1.0.3", "1.0.2, "1.0.1"]
  ///     },
  ///     "rev._140355":
  ///     {
  ///         "sxa": ["1.0.2, "1.0.1"]
  ///     }
  ///  }
  /// </code>
  /// </remarks>
  public class ReleaseCompatibility : Dictionary<string, Dictionary<string, string[]>>
  { }
}
