using System.Xml;
using JetBrains.Annotations;

namespace Sitecore.Diagnostics.InfoService.Client.Data
{
  public interface IDataSerializer
  {
    /// <summary>
    /// Parses a JSON string into an instance of T.
    /// </summary>
    T ParseObject<T>(string json) where T : class;

    [NotNull]
    XmlDocument ParseXmlDocument(string content);
  }
}
