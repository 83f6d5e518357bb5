using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using PortalStandIn;

namespace Tests
{
  /// <summary>
  /// The portal stand-in on a free port serving a temp folder, set as the default proxy, with only
  /// certificates issued by its own authority trusted; both settings are restored on Dispose.
  /// </summary>
  public sealed class PortalService : IDisposable
  {
    private readonly IWebProxy _Proxy = WebRequest.DefaultWebProxy;
    private readonly RemoteCertificateValidationCallback _Validation = ServicePointManager.ServerCertificateValidationCallback;
    private readonly PortalServer _Server;

    public PortalService(string userName, string password)
    {
      Directory.CreateDirectory(Folder);
      _Server = new PortalServer(Folder, 0, userName, password).Start();
      // Loopback stays direct, so the catalogue stand-in used by other tests is not proxied.
      WebRequest.DefaultWebProxy = new WebProxy(_Server.ProxyUri, true);
      ServicePointManager.ServerCertificateValidationCallback = IssuedByTheStandIn;
    }

    public string Folder { get; } = Path.Combine(Path.GetTempPath(), "portal-tests", Path.GetRandomFileName());

    public void Dispose()
    {
      WebRequest.DefaultWebProxy = _Proxy;
      ServicePointManager.ServerCertificateValidationCallback = _Validation;
      _Server.Dispose();
      Directory.Delete(Folder, true);
    }

    private bool IssuedByTheStandIn(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
    {
      if (errors.HasFlag(SslPolicyErrors.RemoteCertificateNameMismatch))
      {
        return false;
      }

      using (var authorityChain = new X509Chain())
      {
        authorityChain.ChainPolicy.TrustMode = X509ChainTrustMode.CustomRootTrust;
        authorityChain.ChainPolicy.CustomTrustStore.Add(_Server.Authority);
        authorityChain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
        return authorityChain.Build((X509Certificate2)certificate);
      }
    }
  }
}
