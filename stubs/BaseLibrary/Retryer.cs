// Stand-in for the maker's shared base library (not available here): the retry helper that the
// download code calls, written from its callers.
using System;
using System.Threading.Tasks;

namespace Sitecore.Diagnostics.Base.Helpers
{
  public static class Retryer
  {
    /// <summary>
    /// Runs the action up to retryCount times, waiting delayMs between tries; the last failure is
    /// rethrown.
    /// </summary>
    public static async Task<T> Retry<T>(Func<Task<T>> action, int retryCount, int delayMs)
    {
      for (var attempt = 1; ; attempt++)
      {
        try
        {
          return await action();
        }
        catch when (attempt < retryCount)
        {
        }

        await Task.Delay(delayMs);
      }
    }
  }
}
