/*
 * Keeps products in memory, keyed by name: Add fills the map that Products returns, while
 * DataAccess, prefetching and enumeration throw NotSupportedException.
 */
using Sitecore.Diagnostics.InfoService.Client.Data;
using Sitecore.Diagnostics.InfoService.Client.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using Sitecore.Diagnostics.InfoService.Client.Prefetching;

using Product = Sitecore.Diagnostics.InfoService.Client.Model.Product;

namespace Sitecore.Diagnostics.InfoService.Client
{
  internal class MockServiceClient : IServiceClient, IEnumerable
  {
    private readonly Dictionary<string, IProduct> _Products = new Dictionary<string, IProduct>();

    public MockServiceClient()
    {
    }

    public IDataAccess DataAccess
    {
      get { throw new NotSupportedException(); }
    }

    public void PrefetchDataRecursively(PrefetchSettings settings)
    {
      throw new NotSupportedException();
    }

    public IReadOnlyDictionary<string, IProduct> Products
    {
      get { return _Products; }
    }

    public void Add(Product product)
    {
      // Dictionary.Add throws ArgumentException when a product with the same Name was already
      // added.
      _Products.Add(product.Name, product);
    }

    /// <summary>
    /// IEnumerable with Add allows collection-initializer syntax, but actually enumerating throws.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
      throw new NotSupportedException();
    }
  }
}
