// Stand-in for the remote catalogue service (not reachable here): serves a data folder over HTTP
// on 127.0.0.1. A missing "<path>.zip" is answered with a zip made on the fly whose single entry
// is the file without ".zip"; a missing "<path>.min.json" with "<path>.json" written compact.
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace CatalogueStandIn
{
  public sealed class CatalogueServer : IDisposable
  {
    private readonly HttpListener _Listener = new HttpListener();

    public CatalogueServer(string dataFolder, int port)
    {
      DataFolder = Path.GetFullPath(dataFolder);
      ServiceUri = new Uri($"http://127.0.0.1:{port}/");
      _Listener.Prefixes.Add(ServiceUri.ToString());
    }

    public string DataFolder { get; }

    public Uri ServiceUri { get; }

    public CatalogueServer Start()
    {
      _Listener.Start();
      Task.Run(ServeAsync);
      return this;
    }

    public void Dispose()
    {
      _Listener.Close();
    }

    private async Task ServeAsync()
    {
      while (_Listener.IsListening)
      {
        HttpListenerContext context;
        try
        {
          context = await _Listener.GetContextAsync();
        }
        catch (Exception) when (!_Listener.IsListening)
        {
          return;
        }

        using (var response = context.Response)
        {
          var body = Resolve(Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/'));
          response.StatusCode = body == null ? 404 : 200;
          if (body != null)
          {
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
          }
        }
      }
    }

    private byte[] Resolve(string path)
    {
      var filePath = Path.Combine(DataFolder, path);
      if (File.Exists(filePath))
      {
        return File.ReadAllBytes(filePath);
      }

      if (path.EndsWith(".zip", StringComparison.OrdinalIgnoreCase))
      {
        var innerPath = path.Substring(0, path.Length - ".zip".Length);
        var inner = Resolve(innerPath);
        return inner == null ? null : Zip(Path.GetFileName(innerPath), inner);
      }

      if (path.EndsWith(".min.json", StringComparison.OrdinalIgnoreCase))
      {
        var json = Resolve(path.Substring(0, path.Length - ".min.json".Length) + ".json");
        return json == null ? null : Encoding.UTF8.GetBytes(JsonNode.Parse(json).ToJsonString());
      }

      return null;
    }

    private static byte[] Zip(string entryName, byte[] content)
    {
      using (var stream = new MemoryStream())
      {
        using (var archive = new ZipArchive(stream, ZipArchiveMode.Create))
        using (var entryStream = archive.CreateEntry(entryName).Open())
        {
          entryStream.Write(content, 0, content.Length);
        }

        return stream.ToArray();
      }
    }
  }
}
