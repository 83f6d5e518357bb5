namespace Sitecore.Diagnostics.InfoService.Client.Model
{
  using System.Collections.Generic;

  /// <summary>
  /// Dictionary of compatible versions
  /// </summary>
  /// <remarks>    
  /// Example json/xml for version 6.5.0:
  /// <code>
  /// "compatibility":
  /// {
  ///     "sxa":
  ///     {
  ///         "1.0.2": ["rev. 130100"],
  ///         "1.0.4": ["rev. 142409", "rev 140355"]
  ///     },
  ///     "hc":
  ///     {
  ///         "1.0.2": ["rev. 130100"],
  ///         "1.0.4": ["rev. 142409", "rev 140355"]
  ///     }
  ///  }
  ///  </code>
  /// </remarks>
  public class ProductCompatibility : Dictionary<string /* products */, VersionCompatibility> { }
}
