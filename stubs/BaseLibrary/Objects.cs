// Stand-in for the maker's shared objects library (not available here): the version, file and
// download value types that the three parts use, written from their callers.
using System.IO;

namespace Sitecore.Diagnostics.Objects
{
  public interface IMajorMinorVersion
  {
    int Major { get; }

    int Minor { get; }

    string MajorMinor { get; }
  }

  public interface ISitecoreVersion : IMajorMinorVersion
  {
    int Update { get; }

    int Revision { get; }
  }

  public class SitecoreVersion : ISitecoreVersion
  {
    public SitecoreVersion(int major, int minor, int update, int revision)
    {
      Major = major;
      Minor = minor;
      Update = update;
      Revision = revision;
    }

    public int Major { get; }

    public int Minor { get; }

    public int Update { get; }

    public int Revision { get; }

    public string MajorMinor => $"{Major}.{Minor}";

    public override string ToString() => $"{MajorMinor}.{Update} rev. {Revision}";
  }

  public class PlainFile
  {
    public long Size { get; set; }

    public string Hash { get; set; }
  }

  public class AssemblyFile : PlainFile
  {
    public string FileVersion { get; set; }

    public string AssemblyVersion { get; set; }
  }

  public class DownloadInfo
  {
    public DownloadInfo(FileInfo file, string link)
    {
      File = file;
      Link = link;
    }

    public FileInfo File { get; }

    public string Link { get; }
  }

  public class Credentials
  {
    public Credentials(string userName, string password)
    {
      UserName = userName;
      Password = password;
    }

    public string UserName { get; }

    public string Password { get; }
  }
}
