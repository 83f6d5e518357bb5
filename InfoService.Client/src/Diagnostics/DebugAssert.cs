/*
 * Assertion helpers that only take effect in DEBUG builds.
 */
using System.Diagnostics;
using JetBrains.Annotations;
using Sitecore.Diagnostics.Base;

namespace Sitecore.Diagnostics.InfoService.Client.Diagnostics
{
  public static class DebugAssert
  {
    /// <summary>
    /// In builds without DEBUG, calls to this method and the evaluation of their arguments are
    /// dropped. The annotation tells analysis that a null value stops execution.
    /// </summary>
    [Conditional("DEBUG")]
    [ContractAnnotation("value:null => stop")]
    public static void AssertNotNull<T>([CanBeNull] T value, [NotNull] string explanation) where T : class
    {
      Assert.IsNotNull(value, explanation);
    }

    #region Compile time diagnostics

    [SourceTemplate]
    public static void assertNotNullDebugInitialized(this object entity) { /* noop */ }

    #endregion
  }
}
