/*
 * Json.NET and XmlDocument wrappers behind IDataSerializer. ParseObject and SerializeObject build
 * a fresh JsonSerializer on every call, so no settings or state carry over from one call to the
 * next. ParseXmlDocument loads text without resolving external resources.
 */
using System.IO;
using System.Xml;
using JetBrains.Annotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Sitecore.Diagnostics.Base;

namespace Sitecore.Diagnostics.InfoService.Client.Data
{
  public class DataSerializer : IDataSerializer
  {
    #region IDataSerializer

    public T ParseObject<T>(string json) where T : class
    {
      var resolver = new DefaultContractResolver();
      // Adding NonPublic lets Json.NET bind private and internal members as well, so models with
      // non-public setters still get filled in.
      resolver.DefaultMembersSearchFlags |= System.Reflection.BindingFlags.NonPublic;

      var serializer = new JsonSerializer
        {
          MissingMemberHandling = MissingMemberHandling.Ignore,
          ContractResolver = resolver
        };

      using (var reader = new StringReader(json))
      using (var jsonReader = new JsonTextReader(reader))
      {
        return serializer.Deserialize<T>(jsonReader);
      }
    }

    #endregion

    #region XML parsing

    public XmlDocument ParseXmlDocument(string content)
    {
      Assert.ArgumentNotNullOrEmpty(content, nameof(content));

      var doc = new XmlDocument();
      // With no resolver, external DTDs and entities named in the text are not fetched while
      // loading.
      doc.XmlResolver = null;
      doc.LoadXml(content);
      return doc;
    }
    #endregion

    #region Serialization
    
    [NotNull]
    public string SerializeObject([NotNull] object value, bool indent)
    {
      Assert.ArgumentNotNull(value, nameof(value));

      // Null-valued properties are left out, so a property that is null does not appear in the
      // JSON at all.
      var serializer = new JsonSerializer
        {
          NullValueHandling = NullValueHandling.Ignore,
          Formatting = indent ? Newtonsoft.Json.Formatting.Indented : Newtonsoft.Json.Formatting.None
        };

      using (var textWriter = new StringWriter())
      using (var jsonWriter = new JsonTextWriter(textWriter))
      {
        serializer.Serialize(jsonWriter, value);
        return textWriter.GetStringBuilder().ToString();
      }
    }

    #endregion
  }
}
