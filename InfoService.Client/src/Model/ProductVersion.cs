/*
 * Models one major.minor line of a product, parsed from its version text, together with the
 * releases in that line keyed by name; prefetching walks down into each of those releases.
 */
using JetBrains.Annotations;
using Sitecore.Diagnostics.Base;
using Sitecore.Diagnostics.InfoService.Client.Prefetching;
using Sitecore.Diagnostics.Objects;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace Sitecore.Diagnostics.InfoService.Client.Model
{
    [DebuggerDisplay("Product Version: {MajorMinor}")]
    public class ProductVersion : IProductVersion, IMajorMinorVersion, IRecursiveDataPrefetcher
    {
        /// <summary>
        /// Accepts two or three dot-separated digit groups, such as 8.1 or 8.1.3; a third group is
        /// matched but not stored, and anything else, such as 8 or 8.1-rc, fails the constructor's
        /// check.
        /// </summary>
        [NotNull]
        private static readonly Regex MajorMinorRegex = new Regex(@"^(\d+)\.(\d+)(\.(\d+))?$", RegexOptions.Compiled);

        [NotNull]
        public string MajorMinor => $"{Major}.{Minor}";

        /// <summary>
        /// Major and minor are joined as text before parsing, so 8.1 gives 81, but 11.1 and 1.11
        /// both give 111.
        /// </summary>
        public int MajorMinorInt => int.Parse($"{Major}{Minor}");

        public int Major { get; }

        public int Minor { get; }

        [NotNull]
        public string Text { get; }
        
        [NotNull]
        public IReadOnlyDictionary<string, IRelease> Releases { get; }

        public ProductVersion([NotNull] string version, [NotNull] IReadOnlyDictionary<string, IRelease> releaseMap)
        {
            Assert.ArgumentNotNullOrEmpty(version, nameof(version));
            Assert.ArgumentNotNull(releaseMap, nameof(releaseMap));

            var match = MajorMinorRegex.Match(version);
            Assert.ArgumentCondition(match.Success, nameof(version), $"The argument value ({version}) doesn't match {MajorMinorRegex}");

            var groups = match.Groups;
            // For 8.1.3 this gives Major 8 and Minor 1, while Text keeps the full 8.1.3; a digit
            // run too large for int makes int.Parse throw OverflowException.
            Major = int.Parse(groups[1].Value);
            Minor = int.Parse(groups[2].Value);

            Text = version;
            Releases = releaseMap;
        }

        public void PrefetchDataRecursively([NotNull] PrefetchSettings settings)
        {
            Assert.ArgumentNotNull(settings, nameof(settings));

            foreach (var release in Releases.Values)
                release.PrefetchDataRecursively(settings);
        }
    }
}
