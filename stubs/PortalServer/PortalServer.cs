// Stand-in for the developer portal, a sign-in and download service that is not reachable here.
// It is an HTTP proxy on 127.0.0.1 that answers every host it is asked for itself: "CONNECT
// host:443" is answered 200 and the tunnel is served over TLS with a certificate for that host,
// issued by an authority made at start-up; "http://" requests in absolute form are served without
// TLS. It signs in one account, hands out session cookies and serves a folder's files to callers
// that hold a login token it issued. One request per connection.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace PortalStandIn
{
  public sealed class PortalServer : IDisposable
  {
    private readonly TcpListener _Listener;
    private readonly string _UserName;
    private readonly string _Password;
    private readonly ConcurrentDictionary<string, bool> _LoginTokens = new ConcurrentDictionary<string, bool>();

    public PortalServer(string folder, int port, string userName, string password)
    {
      Folder = Path.GetFullPath(folder);
      _Listener = new TcpListener(IPAddress.Loopback, port);
      _UserName = userName;
      _Password = password;

      var request = new CertificateRequest("CN=Portal stand-in authority", ECDsa.Create(ECCurve.NamedCurves.nistP256), HashAlgorithmName.SHA256);
      request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
      request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.KeyCertSign, true));
      Authority = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
    }

    public string Folder { get; }

    public X509Certificate2 Authority { get; }

    public Uri ProxyUri { get; private set; }

    public PortalServer Start()
    {
      _Listener.Start();
      ProxyUri = new Uri($"http://127.0.0.1:{((IPEndPoint)_Listener.LocalEndpoint).Port}/");
      Task.Run(AcceptAsync);
      return this;
    }

    public void Dispose()
    {
      _Listener.Stop();
    }

    private async Task AcceptAsync()
    {
      while (true)
      {
        TcpClient client;
        try
        {
          client = await _Listener.AcceptTcpClientAsync();
        }
        catch (Exception)
        {
          // The listener was stopped.
          return;
        }

        _ = Task.Run(() => ServeAsync(client));
      }
    }

    private async Task ServeAsync(TcpClient client)
    {
      using (client)
      {
        Stream stream = client.GetStream();
        var head = await ReadHeadAsync(stream);
        var requestLine = head[0].Split(' ');
        var target = requestLine[1];
        if (requestLine[0] == "CONNECT")
        {
          var host = target.Split(':')[0];
          await WriteAsync(stream, "HTTP/1.1 200 Connection Established\r\n\r\n");
          var tlsStream = new SslStream(stream);
          await tlsStream.AuthenticateAsServerAsync(Issue(host));
          stream = tlsStream;
          head = await ReadHeadAsync(stream);
          requestLine = head[0].Split(' ');
          target = $"https://{host}{requestLine[1]}";
        }

        var headers = head.Skip(1).Select(x => x.Split(':', 2)).ToDictionary(x => x[0].Trim(), x => x[1].Trim(), StringComparer.OrdinalIgnoreCase);
        await AnswerAsync(stream, requestLine[0], new Uri(target), headers);
      }
    }

    private async Task AnswerAsync(Stream stream, string method, Uri uri, Dictionary<string, string> headers)
    {
      var requestBody = new byte[headers.TryGetValue("Content-Length", out var length) ? int.Parse(length) : 0];
      await stream.ReadExactlyAsync(requestBody);

      var status = HttpStatusCode.OK;
      var body = new byte[0];
      string cookie = null;
      if (method == "POST" && uri.AbsolutePath == "/api/authorization")
      {
        var account = JsonNode.Parse(requestBody);
        var signedIn = (string)account["username"] == _UserName && (string)account["password"] == _Password;
        if (signedIn)
        {
          var token = Guid.NewGuid().ToString("N");
          _LoginTokens[token] = true;
          cookie = $"marketplace_login={token}; Domain={uri.Host.Substring(uri.Host.IndexOf('.') + 1)}; Path=/";
        }

        body = Encoding.UTF8.GetBytes(signedIn ? "true" : "false");
      }
      else if (uri.AbsolutePath == "/")
      {
        cookie = $"ASP.NET_SessionId={Guid.NewGuid():N}; Path=/";
      }
      else if (!HoldsLoginToken(headers))
      {
        status = HttpStatusCode.Unauthorized;
      }
      else
      {
        var filePath = Path.Combine(Folder, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/'));
        if (File.Exists(filePath))
        {
          body = File.ReadAllBytes(filePath);
        }
        else
        {
          status = HttpStatusCode.NotFound;
        }
      }

      var setCookie = cookie == null ? string.Empty : $"Set-Cookie: {cookie}\r\n";
      await WriteAsync(stream, $"HTTP/1.1 {(int)status} {status}\r\nContent-Length: {body.Length}\r\nConnection: close\r\n{setCookie}\r\n");
      await stream.WriteAsync(body);
    }

    private bool HoldsLoginToken(Dictionary<string, string> headers)
    {
      return headers.TryGetValue("Cookie", out var cookies) && cookies
        .Split(';')
        .Select(x => x.Split('=', 2))
        .Any(x => x.Length == 2 && x[0].Trim() == "marketplace_login" && _LoginTokens.ContainsKey(x[1].Trim()));
    }

    private X509Certificate2 Issue(string host)
    {
      var key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
      var request = new CertificateRequest($"CN={host}", key, HashAlgorithmName.SHA256);
      var names = new SubjectAlternativeNameBuilder();
      names.AddDnsName(host);
      request.CertificateExtensions.Add(names.Build());
      using (var certificate = request.Create(Authority, Authority.NotBefore, Authority.NotAfter, RandomNumberGenerator.GetBytes(16)))
      {
        return certificate.CopyWithPrivateKey(key);
      }
    }

    /// <summary>
    /// Reads the request line and headers, up to the empty line, byte by byte so that no body
    /// byte is taken.
    /// </summary>
    private static async Task<string[]> ReadHeadAsync(Stream stream)
    {
      var head = new StringBuilder();
      var next = new byte[1];
      while (!head.ToString().EndsWith("\r\n\r\n"))
      {
        await stream.ReadExactlyAsync(next);
        head.Append((char)next[0]);
      }

      return head.ToString().Split("\r\n", StringSplitOptions.RemoveEmptyEntries);
    }

    private static async Task WriteAsync(Stream stream, string text)
    {
      await stream.WriteAsync(Encoding.ASCII.GetBytes(text));
    }
  }
}
