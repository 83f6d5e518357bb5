namespace Sitecore.Diagnostics.InfoService.Client
{
  using System;

  /// <summary>
  /// To be thrown when remote service and its caches are not available.
  /// </summary>
  public class ServiceNotAvailableException : Exception
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ServiceNotAvailableException"/> class.
    /// </summary>
    public ServiceNotAvailableException() : base("Neither remote service nor its local cache is available.") { }

    /// <summary>
    /// Initializes a new instance of the <see cref="ServiceNotAvailableException"/> class.
    /// </summary>
    /// <param name="uri">The URI.</param>
    public ServiceNotAvailableException(Uri uri)
      : base(string.Format("The service metabase is not complete, the resource is not available: {0}", uri)) { } 
  }
}
