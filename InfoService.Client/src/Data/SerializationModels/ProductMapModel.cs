/*
 * Nested JSON shape of a repository. Products maps a string key to a VersionMapModel, which maps
 * to a ReleaseMapModel, which maps to a ReleaseModel whose distributions hold a defaults URL and
 * download entries.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace Sitecore.Diagnostics.InfoService.Client.Data.SerializationModels
{
  public class DistributionModel
  {
    [CanBeNull]
    public Uri DefaultsUrl { get; set; }

    [CanBeNull]
    public string[] Downloads { get; set; }
  }

  public class ProductMapModel : Dictionary<string, VersionMapModel>
  {
  }

  public class ReleaseModel
  {
    [CanBeNull]
    public string Date { get; set; }

    /// <summary>
    /// Read from the JSON key "distributives". It starts empty, so a release without that key still
    /// has a map.
    /// </summary>
    [CanBeNull]
    [JsonProperty("distributives")]
    public Dictionary<string, DistributionModel> Distributions { get; [UsedImplicitly] set; }
      = new Dictionary<string, DistributionModel>();

    [CanBeNull]
    public string Label { get; set; }
    [CanBeNull]
    public string Update { get; set; }
  }

  public class VersionMapModel : Dictionary<string, ReleaseMapModel>
  {
  }

  public class RepositoryModel
  {
    [NotNull]
    public ProductMapModel Products { get; [UsedImplicitly] set; }
  }

  public class ReleaseMapModel : Dictionary<string, ReleaseModel>
  {
  }
}
