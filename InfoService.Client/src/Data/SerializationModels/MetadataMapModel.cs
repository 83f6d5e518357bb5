/*
 * JSON shape for a string-keyed map of ProductMetadata, deserialized as a plain dictionary.
 */
using System.Collections.Generic;
using Sitecore.Diagnostics.InfoService.Client.Model;

namespace Sitecore.Diagnostics.InfoService.Client.Data.SerializationModels
{
  public class MetadataMapModel : Dictionary<string, ProductMetadata>
  {
  }
}
