/*
 * Exposes one named database entry from the distribution defaults, passing through file details
 * and optional resource URLs from its model. Prefetching reads the DatabaseInfo part of the
 * settings and hands each enabled URL that the model provides to the shared IDataAccess. The order
 * is script, schema, items tree and items, then the three item-data variants.
 */
using System;
using System.Diagnostics;
using JetBrains.Annotations;
using Sitecore.Diagnostics.Base;
using Sitecore.Diagnostics.InfoService.Client.Data;
using Sitecore.Diagnostics.InfoService.Client.Data.SerializationModels.Defaults;
using Sitecore.Diagnostics.InfoService.Client.Model.Defaults.Prefetching;
using Sitecore.Diagnostics.InfoService.Client.Prefetching;

namespace Sitecore.Diagnostics.InfoService.Client.Model.Defaults
{
  /// <summary>
  /// The debugger display shows Name, which comes from the constructor argument and not from the
  /// model.
  /// </summary>
  [DebuggerDisplay("Default DatabaseInfo: {Name}")]
  public class DefaultDatabaseInfo : IDefaultDatabaseInfo, IDataAccessOwner, IRecursiveDataPrefetcher
  {
    public IDataAccess DataAccess { get; }

    [CanBeNull]
    public string FileName => this.Model.FileName;

    [CanBeNull]
    public string FilePath => this.Model.FilePath;

    public long FileSize => this.Model.FileSize;

    [CanBeNull]
    public Uri ItemsDataEnUrl => this.Model.ItemsDataEnUrl;

    [CanBeNull]
    public Uri ItemsDataSharedUrl => this.Model.ItemsDataSharedUrl;

    [CanBeNull]
    public Uri ItemsDataUrl => this.Model.ItemsDataUrl;

    [CanBeNull]
    public Uri ItemsTreeUrl => this.Model.ItemsTreeUrl;

    [CanBeNull]
    public Uri ItemsUrl => this.Model.ItemsUrl;

    [NotNull]
    private DatabaseInfoModel Model { get; }

    /// <summary>
    /// Checked to be non-empty in the constructor; unlike the other members, it is not read from
    /// the model.
    /// </summary>
    [NotNull]
    public string Name { get; }

    [CanBeNull]
    public Uri SchemaUrl => this.Model.SchemaUrl;

    [CanBeNull]
    public Uri ScriptUrl => this.Model.ScriptUrl;

    public DefaultDatabaseInfo([NotNull] string name, [NotNull] DatabaseInfoModel model,
      [NotNull] IDataAccess dataAccess)
    {
      Assert.ArgumentNotNullOrEmpty(name, nameof(name));
      Assert.ArgumentNotNull(model, nameof(model));
      Assert.ArgumentNotNull(dataAccess, nameof(dataAccess));

      this.Name = name;
      this.Model = model;
      this.DataAccess = dataAccess;
    }

    public void PrefetchDataRecursively([NotNull] PrefetchSettings settings)
    {
      // Uses only the DatabaseInfo branch of the settings, so every database in a distribution is
      // prefetched with the same flags.
      this.PrefetchData(settings.DatabaseInfo);
    }

    private void PrefetchData([NotNull] DatabaseInfoPrefetchSettings settings)
    {
      TouchResourceIfEnabled(settings.Script, this.ScriptUrl);
      TouchResourceIfEnabled(settings.Schema, this.SchemaUrl);
      TouchResourceIfEnabled(settings.ItemsTree, this.ItemsTreeUrl);
      TouchResourceIfEnabled(settings.Items, this.ItemsUrl);
      TouchResourceIfEnabled(settings.ItemsData, this.ItemsDataUrl);
      TouchResourceIfEnabled(settings.ItemsDataEn, this.ItemsDataEnUrl);
      TouchResourceIfEnabled(settings.ItemsDataShared, this.ItemsDataSharedUrl);
    }

    private void TouchResourceIfEnabled(bool enabled, [CanBeNull] Uri uri)
    {
      // A null URL means the model has no such resource, so an enabled flag alone does not cause a
      // touch.
      if (enabled && uri != null)
      {
        this.DataAccess.TouchResource(uri);
      }
    }
  }
}
