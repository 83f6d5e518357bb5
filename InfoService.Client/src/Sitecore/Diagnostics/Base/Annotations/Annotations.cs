using System;

namespace Sitecore.Diagnostics.Base.Annotations
{
  /// <summary>
  /// Can be appplied to symbols of types derived from IEnumerable
  /// as well as to symbols of Task and Lazy classes
  /// </summary>
  [AttributeUsage(
    AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter |
    AttributeTargets.Delegate)]
  public sealed class ItemCanBeNullAttribute : Attribute
  {
  }

  /// <summary>
  /// Can be appplied to symbols of types derived from IEnumerable
  /// as well as to symbols of Task and Lazy classes
  /// </summary>
  [AttributeUsage(
    AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter |
    AttributeTargets.Delegate)]
  public sealed class ItemNotNullAttribute : Attribute
  {
  }

  /// <summary>
  /// Indicates that code entity should be considered as source template
  /// </summary>
  [AttributeUsage(AttributeTargets.Method)]
  public sealed class SourceTemplateAttribute : Attribute
  {
  }
}
