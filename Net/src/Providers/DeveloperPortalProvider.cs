namespace Sitecore.Diagnostics.Net.Providers
{
  using System;
  using System.IO;
  using System.Linq;
  using System.Net;
  using System.Security.Authentication;
  using System.Text;
  using System.Text.Json;
  using System.Threading.Tasks;
  using JetBrains.Annotations;
  using Sitecore.Diagnostics.Base;
  using Sitecore.Diagnostics.Base.Helpers;
  using Sitecore.Diagnostics.Objects;

  /// <summary>
  /// Download provider for urls from the sitecore marketplace.
  /// </summary>
  internal class DeveloperPortalProvider : IDownloadProvider
  {
    /// <summary>
    ///   Performs an actual downloading operation. The operation should be async.
    ///   The returned <paramref name="links" /> array should be reordered, so the first link to be the actual one
    ///   that is used to perform the download.
    /// </summary>
    /// <param name="links">The links of the file to perform downloading.</param>
    /// <param name="targetDirectory">The target directory.</param>
    /// <param name="credentials">If provided, the <see cref="Credentials.UserName" /> should be used to perform connect to the respective web services.</param>
    /// <returns>
    ///   The metadata for the downloaded file. If <value>null</value> is returned, the provider is not supported, so the next one in the 
    ///   line will be tried.
    /// </returns>
    public async Task<DownloadInfo> DownloadAsync([NotNull] string[] links, [NotNull] DirectoryInfo targetDirectory, [CanBeNull] Credentials credentials)
    {
      Assert.ArgumentNotNull(links, nameof(links));
      Assert.ArgumentNotNull(targetDirectory, nameof(targetDirectory));

      // Only links on the developer portal host, over http or https, are handled; an empty result
      // makes this provider step aside so another one can be tried.
      var devLinks = links.Where(x => x.StartsWith("http://dev.sitecore.net/") || x.StartsWith("https://dev.sitecore.net/")).ToArray();
      
      if (!devLinks.Any())
      {
        return await Task.FromResult<DownloadInfo>(null);
      }

      var password = credentials?.Password;
      var userName = credentials?.UserName;

      // Credentials are checked only after the links match, so a caller with no credentials is
      // refused only for portal links.
      if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
      {
        throw new NotSupportedException("DEV download provider is not supported without credentials");
      }

      // Sign-in is attempted up to three times with a two second delay; the cookie string is
      // shared by every download attempt.
      string cookies = await Retryer.Retry(async () => await GetAuthenticationCookies(userName, password), 3, 2000);

      foreach (var link in devLinks)
      {
        if (link != null)
        {
          var downloadCommand = new DownloadCommand
                                  {
                                    Link = link,
                                    Cookies = cookies,
                                    TargetDirectory = targetDirectory
                                  };

          // Only the first non-null portal link is ever used; its download is retried up to three
          // times with a ten second delay.
          return await Retryer.Retry(async () => await downloadCommand.ExecuteAsync(), 3, 10000);
        }
      }

      return await Task.FromResult<DownloadInfo>(null);
    }

    [NotNull]
    internal static async Task<string> GetAuthenticationCookies([NotNull] string username, [NotNull] string password)
    {
      Assert.ArgumentNotNull(username, nameof(username));
      // The portal takes an e-mail as the user name, so a name without '@' is rejected before any
      // request is sent.
      Assert.ArgumentCondition(username.Contains('@'), nameof(username), "The provided username is not an email");
      Assert.ArgumentNotNull(password, nameof(password));

      var request = FormHelper.CreatePostRequest(new Uri("https://dev.sitecore.net/api/authorization"));
      request.ContentType = "application/json;charset=UTF-8";

      var cookies = new CookieContainer();
      request.CookieContainer = cookies;

      // Each value is written as a JSON string, so a quote or backslash in it is escaped.
      var content = @"{" + $@"""username"":{JsonSerializer.Serialize(username)},""password"":{JsonSerializer.Serialize(password)}" + @"}";
      // The length is the UTF-8 byte count, which matches what StreamWriter writes by default.
      request.ContentLength = Encoding.UTF8.GetByteCount(content);

      using (var queryDataStream = request.GetRequestStream())
      {
        using (var streamWriter = new StreamWriter(queryDataStream))
        {
          streamWriter.Write(content);
        }
      }

      using (var httpWebResponse = (HttpWebResponse)await request.GetResponseAsync())
      {
        using (var responseStream = httpWebResponse.GetResponseStream())
        {
          Assert.IsNotNull(responseStream, nameof(responseStream));
          using (var responseStreamReader = new StreamReader(responseStream))
          {
            var responseText = responseStreamReader.ReadToEnd();
            // The service answers with the literal text "true" on success; anything else counts as
            // a failed sign-in.
            if (responseText != "true")
            {
              throw new InvalidCredentialException($"The username or password or both are incorrect, or an unexpected error happen. Response: {responseText}");
            }

            // The login cookie is read for the parent domain, so it must be issued for a domain
            // that covers sitecore.net.
            var authenticationCookies = cookies.GetCookies(new Uri("https://sitecore.net"));
            var cookie = authenticationCookies["marketplace_login"];
            if (cookie == null)
            {
              throw new InvalidOperationException($"The username or password or both are incorrect, or an unexpected error happen. Response: {responseText}, Cookies: {authenticationCookies}, Headers: {httpWebResponse.Headers}");
            }

            // The header value joins the login cookie and a fresh session cookie; if no session
            // cookie is issued the second part is empty.
            return $"{cookie}; {GetSessionCookie("https://dev.sitecore.net")}";
          }
        }
      }
    }

    /// <summary>
    /// The session cookie comes from a separate unauthenticated GET on the portal home page.
    /// </summary>
    private static string GetSessionCookie(string url)
    {
      var marketplaceCookieRequest = FormHelper.CreateGetRequest(new Uri(url));
      var cookies = new CookieContainer();
      marketplaceCookieRequest.CookieContainer = cookies;
      using (marketplaceCookieRequest.GetResponse())
      {
        var authenticationCookies = cookies.GetCookies(new Uri("https://dev.sitecore.net"));
        var cookie = authenticationCookies["ASP.NET_SessionId"];
        return cookie?.ToString();
      }
    }
  }
}
