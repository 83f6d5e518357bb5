using JetBrains.Annotations;
using System.Collections.Generic;

namespace Sitecore.Diagnostics.InfoService.Client.Model
{
    /// <summary>
    /// Maps release compatibility indexed by release names
    /// </summary>
    public class VersionCompatibility : Dictionary<string, ReleaseCompatibility>
    {
    }
}
