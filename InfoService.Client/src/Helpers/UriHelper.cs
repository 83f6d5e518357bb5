/*
 * File-name helpers for URIs. ModifyFilePathGetNewUri rewrites only the path of an absolute URI
 * through UriBuilder, keeping scheme, host, query and fragment, or the whole text of a relative
 * URI. The add and replace methods supply the rewrite. GetFileName takes the last segment and
 * rejects invalid file-name characters.
 */
using System;
using System.IO;
using System.Linq;
using JetBrains.Annotations;
using Sitecore.Diagnostics.Base;

namespace Sitecore.Diagnostics.InfoService.Client.Helpers
{
  public static class UriHelper
  {
    [NotNull]
    public static Uri AddExtensionToFileUri([NotNull] Uri uri, [NotNull] string dottedExtension)
    {
      Assert.ArgumentNotNull(uri, nameof(uri));
      Assert.ArgumentNotNullOrEmpty(dottedExtension, nameof(dottedExtension));

      // Only the path grows: "/a/file" with ".zip" becomes "/a/file.zip".
      return ModifyFilePathGetNewUri(uri, origPath => origPath + dottedExtension);
    }

    [CanBeNull]
    public static string GetFileName([NotNull] this Uri uri)
    {
      Assert.ArgumentNotNull(uri, nameof(uri));

      string fileNameCandidate = GetFileNameCandidate(uri);

      // A directory-style URI ends in a segment such as "a/", whose slash is an invalid file-name
      // character, so it returns null.
      if (string.IsNullOrEmpty(fileNameCandidate) || fileNameCandidate.IndexOfAny(Path.GetInvalidFileNameChars()) > -1)
      {
        return null;
      }

      return fileNameCandidate;
    }

    [NotNull]
    public static Uri ReplaceExtensionInFileUri([NotNull] Uri uri, [NotNull] string originalExtension, [NotNull] string newExtension)
    {
      Assert.ArgumentNotNull(uri, nameof(uri));
      Assert.ArgumentNotNullOrEmpty(originalExtension, nameof(originalExtension));
      Assert.ArgumentNotNullOrEmpty(newExtension, nameof(newExtension));

      return ModifyFilePathGetNewUri(uri, origPath =>
        {
          // The suffix check ignores case: "/a/b.XML" with ".xml" and ".json" gives "/a/b.json". A
          // path without the suffix throws out of the patcher.
          if (!origPath.EndsWith(originalExtension, StringComparison.OrdinalIgnoreCase))
          {
            throw new InvalidOperationException($"File uri '{uri}' doesn't end with extension '{originalExtension}'.");
          }

          return origPath.Substring(0, origPath.Length - originalExtension.Length) + newExtension;
        });
    }

    [CanBeNull]
    private static string GetFileNameCandidate([NotNull] Uri uri)
    {
      if (uri.IsAbsoluteUri)
      {
        return uri.Segments.LastOrDefault();
      }

      string originalString = uri.OriginalString;
      try
      {
        return Path.GetFileName(originalString);
      }
      catch
      {
        return null;
      }
    }

    [NotNull]
    private static Uri ModifyFilePathGetNewUri([NotNull] Uri uri, [NotNull] Func<string, string> filePathPatcher)
    {
      if (!uri.IsAbsoluteUri)
      {
        // A relative URI has no separate query part, so the patcher sees its full original text.
        return new Uri(filePathPatcher(uri.OriginalString), UriKind.Relative);
      }

      var builder = new UriBuilder(uri);
      builder.Path = filePathPatcher(builder.Path);

      return builder.Uri;
    }
  }
}
