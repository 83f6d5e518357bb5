/*
 * Decorates another data source by rewriting the URI before each of the four calls and passing
 * every other argument through as it is. Fetching the rewritten URI is left entirely to
 * OriginalSource.
 */
using System;
using JetBrains.Annotations;
using Sitecore.Diagnostics.Base;
using Sitecore.Diagnostics.InfoService.Client.Helpers;

namespace Sitecore.Diagnostics.InfoService.Client.Data.DataSource
{
  /// <summary>
  /// Asks the original source for the ".min.json" form of every ".json" resource; other URIs pass
  /// unchanged.
  /// </summary>
  public class MinifiedJsonDataSource : IDataSource, IComposedDataSource
  {
    public IDataSource OriginalSource { get; }

    public MinifiedJsonDataSource([NotNull] IDataSource originalSource)
    {
      Assert.ArgumentNotNull(originalSource, nameof(originalSource));

      OriginalSource = originalSource;
    }

    public string FetchStringValue(Uri uri) => OriginalSource.FetchStringValue(Minify(uri));

    public IFileToken DownloadFile(Uri uri) => OriginalSource.DownloadFile(Minify(uri));

    public void DownloadToFile(Uri uri, string filePath) => OriginalSource.DownloadToFile(Minify(uri), filePath);

    public void TouchResource(Uri uri) => OriginalSource.TouchResource(Minify(uri));

    [NotNull]
    private static Uri Minify([NotNull] Uri uri)
    {
      Assert.ArgumentNotNull(uri, nameof(uri));

      // The "== true" turns a null file name into false, so a URI without a file name passes
      // through unchanged. For example, "products.json" is asked for as "products.min.json", while
      // "archive.zip" stays as it is.
      var isJson = uri.GetFileName()?.EndsWith(".json", StringComparison.OrdinalIgnoreCase) == true;
      return isJson ? UriHelper.ReplaceExtensionInFileUri(uri, ".json", ".min.json") : uri;
    }
  }
}
