namespace Sitecore.Diagnostics.InfoService.Client
{
  using System;
  using JetBrains.Annotations;

  /// <summary>
  /// Public constants for the Info Service Client.
  /// </summary>
  public static class Constants
  {
    /// <summary>
    /// Keys of file sets.
    /// </summary>
    public static class FileSetKeys
    {
      /// <summary>
      /// Default fileset
      /// </summary>
      [NotNull]
      public static readonly string Default = "default";

      /// <summary>
      /// Configuration files
      /// </summary>
      [NotNull]
      public static readonly string Configuration = "configs";

      /// <summary>
      /// Files relevant to the core database
      /// </summary>
      [NotNull]
      public static readonly string CoreDatabase = "sitecore_core";

      /// <summary>
      /// The master database files
      /// </summary>
      [NotNull]
      public static readonly string MasterDatabase = "sitecore_master";

      /// <summary>
      /// The session database files
      /// </summary>
      [NotNull]
      public static readonly string SessionsDatabase = "sitecore_sessions";

      /// <summary>
      /// Analytics database files
      /// </summary>
      [NotNull]
      public static readonly string AnalyticsDatabase = "sitecore_analytics";

      /// <summary>
      /// Files relating to the client
      /// </summary>
      [NotNull]
      public static readonly string ClientFiles = "client";

      /// <summary>
      /// Files relevant to the RadControls
      /// </summary>
      [NotNull]
      public static readonly string ClientRadControls = "client_radcontrols";

      /// <summary>
      /// Files relating to the dictionaries for the client
      /// </summary>
      [NotNull]
      public static readonly string ClientDictionaries = "client_dictionaries";

      /// <summary>
      /// The contents of the bin directory
      /// </summary>
      [NotNull]
      public static readonly string Binaries = "binaries";

      /// <summary>
      /// The data directory
      /// </summary>
      [NotNull]
      public static readonly string Data = "data";

      /// <summary>
      /// All files, not only updateable, metadata
      /// </summary>
      [NotNull]
      public static readonly string AllFilesMeta = "all_files_meta";
    }

    /// <summary>
    /// The Uri of the service.
    /// </summary>
    [NotNull]
    public static readonly Uri DefaultServiceUri = new Uri("http://downloads.example/updater/info/v3/");

    /// <summary>
    /// Date format used.
    /// </summary>
    [NotNull]
    public static readonly string ReleaseDateFormat = "yyyy-MM-dd";
  }
}
