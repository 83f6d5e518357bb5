/*
 * Creates HttpWebRequest objects that differ only in their method. Headers, cookies and the body
 * are left to the caller.
 */
namespace Sitecore.Diagnostics.Net
{
  using System;
  using System.Net;
  using JetBrains.Annotations;
  using Sitecore.Diagnostics.Base;

  public static class FormHelper
  {
    [NotNull]
    public static HttpWebRequest CreatePostRequest([NotNull] Uri uri)
    {
      return CreateRequest(uri, "POST");
    }

    [NotNull]
    public static HttpWebRequest CreateGetRequest([NotNull] Uri uri)
    {
      return CreateRequest(uri, "GET");
    }

    [NotNull]
    private static HttpWebRequest CreateRequest([NotNull] Uri uri, [NotNull] string method)
    {
      Assert.ArgumentNotNull(uri, nameof(uri));

      // WebRequest.Create returns an HttpWebRequest only for http and https URIs. Other schemes,
      // such as file:, make this cast throw InvalidCastException.
      var request = (HttpWebRequest)WebRequest.Create(uri);
      request.Method = method;
      return request;
    }
  }
}
