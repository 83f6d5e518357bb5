/*
 * Turns deserialized repository models into the client's object graph, building products, then
 * versions, then releases, then distributions, with each level made by its own overridable factory
 * method. The metadata map and the compatibility map are keyed by product name. A product's
 * compatibility is narrowed by version name and then by release key as it is passed down, so each
 * release gets only its own entry. Distribution defaults are not loaded here: each distribution
 * gets a lazy value from the injected defaults composer.
 */
using JetBrains.Annotations;
using Sitecore.Diagnostics.Base;
using Sitecore.Diagnostics.Base.Extensions.DictionaryExtensions;
using Sitecore.Diagnostics.InfoService.Client.Data;
using Sitecore.Diagnostics.InfoService.Client.Data.SerializationModels;
using Sitecore.Diagnostics.InfoService.Client.Model.Defaults;
using Sitecore.Diagnostics.Objects;
using System;
using System.Linq;

namespace Sitecore.Diagnostics.InfoService.Client.Model
{
    public class RepositoryComposer : IRepositoryComposer
    {
        [NotNull]
        private IDistributionDefaultsComposer DefaultsComposer { get; }

        public RepositoryComposer([NotNull] IDistributionDefaultsComposer defaultsComposer)
        {
            Assert.ArgumentNotNull(defaultsComposer, nameof(defaultsComposer));

            DefaultsComposer = defaultsComposer;
        }

        [NotNull]
        public virtual IRepository CreateRepository([NotNull] RepositoryModel model, [NotNull] MetadataMapModel metadataMap, [NotNull] CompatibilityMapModel compatibilityMap, [NotNull] IDataAccess dataAccess)
        {
            Assert.ArgumentNotNull(model, nameof(model));

            // Every product in the model must have entries in both the metadata map and the
            // compatibility map; IsNotNull is given a message naming the product whose entry is
            // absent.
            return new Repository(model.Products.ToDictionary(
                kv => kv.Key,
                kv => CreateProduct(kv.Key, kv.Value, metadataMap.TryGetValue(kv.Key).IsNotNull($"Metdata for {kv.Key} is absent"), compatibilityMap.TryGetValue(kv.Key).IsNotNull($"Compatibility for {kv.Key} is absent"), dataAccess)
            ));
        }

        [NotNull]
        protected virtual IDistribution CreateDistribution([NotNull] string name, [NotNull] DistributionModel model, [NotNull] IDataAccess dataAccess)
        {
            Assert.ArgumentNotNullOrEmpty(name, nameof(name));

            // A distribution without downloads gets an empty array, which also leaves fileNames
            // null below.
            var downloads = model.Downloads ?? new string[0];

            var defaultsUri = model.DefaultsUrl.IsNotNull("DefaultsUri should not be null.");

            const string fileNamePrefix = @"filenames:\\";
            // Only the first entry starting with the prefix, matched case-insensitively, is used,
            // and it stays in the downloads list as well. The verbatim prefix holds two
            // backslashes, and the rest is split on single backslashes, so filenames:\\a.zip\b.zip
            // yields a.zip and b.zip.
            var fileNames = downloads.FirstOrDefault(x => x.StartsWith(fileNamePrefix, StringComparison.OrdinalIgnoreCase))?
                .Substring(fileNamePrefix.Length).Split('\\');

            return new Distribution(name, fileNames, downloads, DefaultsComposer.CreateDistributionDefaultsLazy(defaultsUri, dataAccess), dataAccess);
        }

        [NotNull]
        protected virtual IProduct CreateProduct([NotNull] string name, [NotNull] VersionMapModel versionMapModel, [NotNull] ProductMetadata metadata, [NotNull] ProductCompatibility compatibility, [NotNull] IDataAccess dataAccess)
        {
            var versions = versionMapModel.ToDictionary(
                kv => kv.Key,
                kv => CreateVersion(name, kv.Key, kv.Value, dataAccess, compatibility.TryGetValue(kv.Key))
            );

            return new Product(name, versions, metadata);
        }

        [NotNull]
        protected virtual IRelease CreateRelease([NotNull] string productName, [NotNull] ISitecoreVersion currentVersion, [NotNull] ReleaseModel model, [NotNull] IDataAccess dataAccess, [CanBeNull] ReleaseCompatibility compatibility)
        {
            Assert.ArgumentNotNullOrEmpty(productName, nameof(productName));
            Assert.ArgumentNotNull(currentVersion, nameof(currentVersion));
            Assert.ArgumentNotNull(model, nameof(model));
            Assert.ArgumentNotNull(dataAccess, nameof(dataAccess));

            var distributionsMap = model.Distributions?.ToDictionary(kv => kv.Key, kv => CreateDistribution(kv.Key, kv.Value, dataAccess))
                ?? new System.Collections.Generic.Dictionary<string, IDistribution>();

            // The date text must match Constants.ReleaseDateFormat exactly under the invariant
            // culture, or ParseExact throws FormatException.
            var date = DateTime.ParseExact(model.Date.IsNotNull("Date should not be null."), Constants.ReleaseDateFormat, System.Globalization.CultureInfo.InvariantCulture);

            // A release with no compatibility entry gets an empty ReleaseCompatibility rather than
            // null.
            return new Release(productName, currentVersion, model.Label.IsNotNull("Label should not be null."), date, distributionsMap, compatibility ?? new ReleaseCompatibility());
        }

        [NotNull]
        protected virtual IProductVersion CreateVersion([NotNull] string productName, [NotNull] string versionName, [NotNull] ReleaseMapModel releaseMapModel, [NotNull] IDataAccess dataAccess, [CanBeNull] VersionCompatibility compatibility)
        {
            Assert.ArgumentNotNullOrEmpty(productName, nameof(productName));
            Assert.ArgumentNotNullOrEmpty(versionName, nameof(versionName));
            Assert.ArgumentNotNull(releaseMapModel, nameof(releaseMapModel));
            Assert.ArgumentNotNull(dataAccess, nameof(dataAccess));

            // System.Version needs at least major and minor parts, so a name like 8 throws here.
            var ver = new Version(versionName);
            var releases = releaseMapModel.ToDictionary(
                kv => kv.Key,
                kv => CreateRelease(productName, new SitecoreVersion(ver.Major, ver.Minor, ParseInt(kv.Value.Update, "Update Number"), ParseInt(kv.Key, "Revision")), kv.Value, dataAccess, compatibility?.TryGetValue(kv.Key))
            );

            return new ProductVersion(versionName, releases);
        }

        /// <summary>
        /// Turns a TryParse failure, including null or overflowing text, into a FormatException
        /// naming the field and the rejected input.
        /// </summary>
        private int ParseInt(string input, string name)
        {
            int output;
            if (int.TryParse(input, out output))
                return output;
            throw new FormatException($"Failed to parse {name} value: {input}");
        }
    }
}
