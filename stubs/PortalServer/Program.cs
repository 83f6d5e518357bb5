// Starts the developer portal stand-in: PortalServer PORT FOLDER USER PASSWORD
using System;
using System.IO;
using System.Threading;

namespace PortalStandIn
{
  public static class Program
  {
    public static void Main(string[] args)
    {
      using (var server = new PortalServer(args[1], int.Parse(args[0]), args[2], args[3]).Start())
      {
        var authorityFile = Path.Combine(Path.GetTempPath(), $"portal-authority-{server.ProxyUri.Port}.pem");
        File.WriteAllText(authorityFile, server.Authority.ExportCertificatePem());
        Console.WriteLine($"Authority certificate: {authorityFile}");
        Console.WriteLine($"Proxy: {server.ProxyUri} serving {server.Folder}; Ctrl+C stops.");
        var stop = new ManualResetEventSlim();
        Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
        stop.Wait();
      }
    }
  }
}
