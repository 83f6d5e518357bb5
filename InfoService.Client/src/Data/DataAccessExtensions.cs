/*
 * Fetch helpers over IDataAccess. Each fetch reads a resource as a string from the data source,
 * then gives it to the serializer to become a typed object or an XmlDocument. TouchResource only
 * forwards to the source.
 */
using System;
using System.Xml;
using JetBrains.Annotations;
using Newtonsoft.Json;
using Sitecore.Diagnostics.Base;

namespace Sitecore.Diagnostics.InfoService.Client.Data
{
  public static class DataAccessExtensions
  {
    #region Remote public methods 
    
    /// <summary>
    /// Uri-first form of FetchXmlDocument. It calls that method as an extension, so a null
    /// dataAccess still reaches its argument assertions instead of throwing a
    /// NullReferenceException here.
    /// </summary>
    [NotNull]
    public static XmlDocument FetchAsXmlDocumentFrom([NotNull] this Uri uri, [NotNull] IDataAccess dataAccess)
    {
      return dataAccess.FetchXmlDocument(uri);
    }

    [NotNull]
    public static T FetchObject<T>([NotNull] this IDataAccess dataAccess, [NotNull] Uri uri) where T : class
    {
      Assert.ArgumentNotNull(dataAccess, nameof(dataAccess));
      Assert.ArgumentNotNull(uri, nameof(uri));

      // The text is parsed by whichever IDataSerializer this access object holds, so how members
      // bind and how unknown keys are treated depends on that serializer.
      string json = dataAccess.DataSource.FetchStringValue(uri);
      return dataAccess.Serializer.ParseObject<T>(json);
    }

    [NotNull]
    public static XmlDocument FetchXmlDocument([NotNull] this IDataAccess dataAccess, [NotNull] Uri uri)
    {
      Assert.ArgumentNotNull(dataAccess, nameof(dataAccess));
      Assert.ArgumentNotNull(uri, nameof(uri));

      string content = dataAccess.DataSource.FetchStringValue(uri);
      return dataAccess.Serializer.ParseXmlDocument(content);
    }

    public static void TouchResource([NotNull] this IDataAccess dataAccess, [NotNull] Uri uri)
    {
      Assert.ArgumentNotNull(dataAccess, nameof(dataAccess));
      Assert.ArgumentNotNull(uri, nameof(uri));

      dataAccess.DataSource.TouchResource(uri);
    }
    #endregion
  }
}
