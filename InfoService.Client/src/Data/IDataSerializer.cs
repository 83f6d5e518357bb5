using JetBrains.Annotations;
using Newtonsoft.Json;
using System.Xml;

namespace Sitecore.Diagnostics.InfoService.Client.Data
{
  /// <summary>
  /// Serializes data
  /// </summary>
  public interface IDataSerializer
  {
    /// <summary>
    /// Serializes the data into JSON
    /// </summary>
    /// <param name="value">The value to serialize.</param>
    /// <param name="indent">if set to <c>true</c>, will indent output with new lines; otherwise, will make a compact one-string output.</param>
    /// <returns>Serializes the data into JSON</returns>
    [NotNull]
    string SerializeObject([NotNull] object value, bool indent);

    /// <summary>
    /// Parses the object from the specified JSON.
    /// </summary>
    [NotNull]
    T ParseObject<T>([NotNull] string json)
      where T : class;

    /// <summary>
    /// Parses the XML document.
    /// </summary>
    /// <param name="content">The content.</param>
    /// <returns>
    /// The parsed XML document.
    /// </returns>
    [NotNull]
    XmlDocument ParseXmlDocument([NotNull] string content);
  }
}
