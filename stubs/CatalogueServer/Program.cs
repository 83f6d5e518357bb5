// Starts the catalogue service stand-in: CatalogueServer PORT [DATA_FOLDER]
using System;
using System.IO;
using System.Threading;

namespace CatalogueStandIn
{
  public static class Program
  {
    public static void Main(string[] args)
    {
      var port = args.Length > 0 ? int.Parse(args[0]) : 8080;
      var dataFolder = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "data");
      using (var server = new CatalogueServer(dataFolder, port).Start())
      {
        Console.WriteLine($"Serving {server.DataFolder} at {server.ServiceUri}; Ctrl+C stops.");
        var stop = new ManualResetEventSlim();
        Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
        stop.Wait();
      }
    }
  }
}
