/*
 * Describes one dated, labelled release of a product, with its distributions keyed by name and a
 * compatibility map that IsCompatible reads. Prefetching passes the settings on to every
 * distribution in the release.
 */
using JetBrains.Annotations;
using Sitecore.Diagnostics.Base;
using Sitecore.Diagnostics.Base.Extensions.DictionaryExtensions;
using Sitecore.Diagnostics.InfoService.Client.Data;
using Sitecore.Diagnostics.InfoService.Client.Prefetching;
using Sitecore.Diagnostics.Objects;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Sitecore.Diagnostics.InfoService.Client.Model
{
    [DebuggerDisplay("Release: {Version}")]
    public class Release : IRelease, IRecursiveDataPrefetcher
    {
        public string ProductName { get; }

        public DateTime Date { get; }

        /// <summary>
        /// Looked up under the fixed key "default" among the distribution keys supplied by the
        /// composer.
        /// </summary>
        public IDistribution DefaultDistribution => Distributions.TryGetValue("default");

        public IReadOnlyDictionary<string, IDistribution> Distributions { get; }

        public string Label { get; }

        public ISitecoreVersion Version { get; }

        public ReleaseCompatibility Compatibility { get; }

        public Release([NotNull] string productName, [NotNull] ISitecoreVersion version, [NotNull] string label, DateTime date, [NotNull] IReadOnlyDictionary<string, IDistribution> distributionMap, [NotNull] ReleaseCompatibility compatibility)
        {
            Assert.ArgumentNotNullOrEmpty(productName, nameof(productName));
            Assert.ArgumentNotNull(version, nameof(version));
            Assert.ArgumentNotNullOrEmpty(label, nameof(label));
            Assert.ArgumentNotNull(distributionMap, nameof(distributionMap));
            Assert.ArgumentNotNull(compatibility, nameof(compatibility));
            
            ProductName = productName;
            Version = version;
            Label = label;
            Date = date;
            Distributions = distributionMap;
            Compatibility = compatibility;
        }

        /// <summary>
        /// Checks whether this release is compatible with <paramref name="anotherRelease"/>.
        /// </summary>
        public bool IsCompatible([NotNull] IRelease anotherRelease)
        {
            // Two-level lookup: first by the other release's product name, then by its major.minor
            // text. A null result at either level means no compatibility is recorded, and the
            // method returns false.
            var revisions = Compatibility.TryGetValue(anotherRelease.ProductName)?.TryGetValue(anotherRelease.Version.MajorMinor);
            if (revisions == null)
                return false;

            var anotherRevision = anotherRelease.Version.Revision.ToString();

            // An empty revision list accepts every revision of that version; otherwise the
            // revision text must match exactly. For example, with product X mapped to 8.1 →
            // [151003], a release of X 8.1 revision 151003 is compatible and revision 160123 is
            // not.
            return revisions.Length == 0 || revisions.Any(x => x == anotherRevision);
        }

        public void PrefetchDataRecursively([NotNull] PrefetchSettings settings)
        {
            Assert.ArgumentNotNull(settings, nameof(settings));

            foreach (var distribution in Distributions.Values)
                distribution.PrefetchDataRecursively(settings);
        }
    }
}
