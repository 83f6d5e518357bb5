/*
 * Wraps a deserialized configuration-defaults model and turns its optional URLs into XML documents
 * fetched on demand through a shared IDataAccess. Each XmlDocument getter reads one URL from the
 * model and returns null when that URL is absent, so callers must handle missing resources.
 * Prefetching takes the Configs part of the settings and passes each enabled URL that the model
 * provides to the same data access that the getters later read through.
 */
using System;
using System.Xml;
using JetBrains.Annotations;
using Sitecore.Diagnostics.Base;
using Sitecore.Diagnostics.InfoService.Client.Data;
using Sitecore.Diagnostics.InfoService.Client.Data.SerializationModels.Defaults;
using Sitecore.Diagnostics.InfoService.Client.Model.Defaults.Prefetching;
using Sitecore.Diagnostics.InfoService.Client.Prefetching;

namespace Sitecore.Diagnostics.InfoService.Client.Model.Defaults
{
  public class DefaultConfiguration : IDefaultConfiguration, IDataAccessOwner, IRecursiveDataPrefetcher
  {
    public XmlDocument Configuration
    {
      get
      {
        Uri webConfigResultUrl = this.Model.WebConfigResultUrl;
        if (webConfigResultUrl == null)
        {
          return null;
        }
        // Nothing is stored here: every read of this property calls the fetch through DataAccess
        // again.
        return webConfigResultUrl.FetchAsXmlDocumentFrom(this.DataAccess);
      }
    }

    public XmlDocument ConfigurationNormalized
    {
      get
      {
        Uri normalizedUrl = this.Model.WebConfigResultNormalizedUrl;
        if (normalizedUrl == null)
        {
          return null;
        }
        return normalizedUrl.FetchAsXmlDocumentFrom(this.DataAccess);
      }
    }

    public IDataAccess DataAccess { get; }

    [CanBeNull]
    public Uri FilesUrl => this.Model.FilesUrl;

    /// <summary>
    /// Set once in the constructor; every URL that this class exposes or fetches is read from it.
    /// </summary>
    [NotNull]
    private ConfigurationDefaultsModel Model { get; }

    public XmlDocument ShowConfig
    {
      get
      {
        Uri showConfigUrl = this.Model.ShowConfigUrl;
        if (showConfigUrl == null)
        {
          return null;
        }
        return showConfigUrl.FetchAsXmlDocumentFrom(this.DataAccess);
      }
    }

    public XmlDocument ShowConfigNormalized
    {
      get
      {
        Uri normalizedUrl = this.Model.ShowConfigNormalizedUrl;
        if (normalizedUrl == null)
        {
          return null;
        }
        return normalizedUrl.FetchAsXmlDocumentFrom(this.DataAccess);
      }
    }

    public DefaultConfiguration([NotNull] ConfigurationDefaultsModel model, [NotNull] IDataAccess dataAccess)
    {
      Assert.ArgumentNotNull(model, nameof (model));
      Assert.ArgumentNotNull(dataAccess, nameof (dataAccess));

      this.Model = model;
      this.DataAccess = dataAccess;
    }

    public void PrefetchDataRecursively([NotNull] PrefetchSettings settings)
    {
      Assert.ArgumentNotNull(settings, nameof (settings));

      // Only the Configs branch of the settings applies here; the database and file-set flags are
      // ignored.
      this.PrefetchData(settings.Configs);
    }

    private void PrefetchData([NotNull] ConfigInfoPrefetchSettings settings)
    {
      this.TouchResourceIfEnabled(settings.ShowConfig, this.Model.ShowConfigUrl);
      this.TouchResourceIfEnabled(settings.ShowConfigNormalized, this.Model.ShowConfigNormalizedUrl);
      this.TouchResourceIfEnabled(settings.Configuration, this.Model.WebConfigResultUrl);
      this.TouchResourceIfEnabled(settings.ConfigurationNormalized, this.Model.WebConfigResultNormalizedUrl);
      // FilesUrl is only touched here; this class never turns it into a document and exposes it as
      // a raw URL.
      this.TouchResourceIfEnabled(settings.Files, this.Model.FilesUrl);
    }

    private void TouchResourceIfEnabled(bool enabled, [CanBeNull] Uri uri)
    {
      // Both conditions must hold: a disabled flag or a URL missing from the model skips the
      // resource without error.
      if (enabled && uri != null)
      {
        this.DataAccess.TouchResource(uri);
      }
    }
  }
}
