/*
 * Sends messages to log4net at five severity levels: debug, info, warn, error and fatal. Each
 * level has one overload that takes only a message and one that also takes an exception. Every
 * logging method checks its arguments with Assert.ArgumentNotNull, looks up the log4net logger for
 * the owner type and passes the call on. No state is kept between calls, so each call looks up its
 * logger again through LogManager.
 */
using JetBrains.Annotations;
using log4net;
using Sitecore.Diagnostics.Base;

namespace Sitecore.Diagnostics.Logging
{
  /// <summary>
  /// The level is chosen by which method is called, not by a parameter, so supporting a new level
  /// means adding both overloads.
  /// </summary>
  [PublicAPI]
  public class Log4NetLogProvider : ILogProvider
  {
    public void Debug([NotNull] System.Type ownerType, [NotNull] string message)
    {
      Assert.ArgumentNotNull(ownerType, "ownerType");
      Assert.ArgumentNotNull(message, "message");

      var log = GetLogger(ownerType);

      // The null-conditional call skips the write if no logger is returned. log4net's
      // configuration for this logger decides whether a debug message is actually written.
      log?.Debug(message);
    }

    public void Debug([NotNull] System.Type ownerType, [NotNull] System.Exception ex, [NotNull] string message)
    {
      Assert.ArgumentNotNull(ownerType, "ownerType");
      Assert.ArgumentNotNull(ex, "ex");
      Assert.ArgumentNotNull(message, "message");

      // This calls LogManager directly, which is the same lookup GetLogger makes.
      var log = LogManager.GetLogger(ownerType);

      // log4net's ILog methods take the message first and the exception second, so the exception
      // is attached to this entry and not folded into the message text.
      log?.Debug(message, ex);
    }

    public void Info([NotNull] System.Type ownerType, [NotNull] string message)
    {
      Assert.ArgumentNotNull(ownerType, "ownerType");
      Assert.ArgumentNotNull(message, "message");

      var log = GetLogger(ownerType);

      log?.Info(message);
    }

    public void Info([NotNull] System.Type ownerType, [NotNull] System.Exception ex, [NotNull] string message)
    {
      Assert.ArgumentNotNull(ownerType, "ownerType");
      Assert.ArgumentNotNull(ex, "ex");
      Assert.ArgumentNotNull(message, "message");

      var log = GetLogger(ownerType);

      log?.Info(message, ex);
    }

    public void Warn([NotNull] System.Type ownerType, [NotNull] string message)
    {
      Assert.ArgumentNotNull(ownerType, "ownerType");
      Assert.ArgumentNotNull(message, "message");

      var log = GetLogger(ownerType);

      log?.Warn(message);
    }

    public void Warn([NotNull] System.Type ownerType, [NotNull] System.Exception ex, [NotNull] string message)
    {
      Assert.ArgumentNotNull(ownerType, "ownerType");
      Assert.ArgumentNotNull(ex, "ex");
      Assert.ArgumentNotNull(message, "message");

      var log = GetLogger(ownerType);

      log?.Warn(message, ex);
    }

    public void Error([NotNull] System.Type ownerType, [NotNull] string message)
    {
      Assert.ArgumentNotNull(ownerType, "ownerType");
      Assert.ArgumentNotNull(message, "message");

      var log = GetLogger(ownerType);

      log?.Error(message);
    }

    public void Error([NotNull] System.Type ownerType, [NotNull] System.Exception ex, [NotNull] string message)
    {
      Assert.ArgumentNotNull(ownerType, "ownerType");
      Assert.ArgumentNotNull(ex, "ex");
      Assert.ArgumentNotNull(message, "message");

      var log = GetLogger(ownerType);

      log?.Error(message, ex);
    }

    public void Fatal([NotNull] System.Type ownerType, [NotNull] string message)
    {
      Assert.ArgumentNotNull(ownerType, "ownerType");
      Assert.ArgumentNotNull(message, "message");

      var log = GetLogger(ownerType);

      log?.Fatal(message);
    }

    public void Fatal([NotNull] System.Type ownerType, [NotNull] System.Exception ex, [NotNull] string message)
    {
      Assert.ArgumentNotNull(ownerType, "ownerType");
      Assert.ArgumentNotNull(ex, "ex");
      Assert.ArgumentNotNull(message, "message");

      var log = GetLogger(ownerType);

      log?.Fatal(message, ex);
    }

    /// <summary>
    /// Loggers are keyed by type, so log4net names each one after the type's full name and applies
    /// the configuration for that name.
    /// </summary>
    private static ILog GetLogger(System.Type ownerType)
    {
      return LogManager.GetLogger(ownerType);
    }
  }
}
