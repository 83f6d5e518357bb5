/*
 * Every call carries its owner type instead of the provider being bound to one type, so a single
 * provider instance can serve every class. All arguments are marked not null.
 */
using JetBrains.Annotations;

namespace Sitecore.Diagnostics.Logging
{
  /// <summary>
  /// Writes messages at five levels on behalf of an owner type, with or without an exception.
  /// </summary>
  public interface ILogProvider
  {
    /// <summary>
    /// Each level has two overloads. The exception form places the exception before the message.
    /// </summary>
    void Debug([NotNull] System.Type ownerType, [NotNull] string message);

    void Debug([NotNull] System.Type ownerType, [NotNull] System.Exception ex, [NotNull] string message);

    void Info([NotNull] System.Type ownerType, [NotNull] string message);

    void Info([NotNull] System.Type ownerType, [NotNull] System.Exception ex, [NotNull] string message);

    void Warn([NotNull] System.Type ownerType, [NotNull] string message);

    void Warn([NotNull] System.Type ownerType, [NotNull] System.Exception ex, [NotNull] string message);

    void Error([NotNull] System.Type ownerType, [NotNull] string message);

    void Error([NotNull] System.Type ownerType, [NotNull] System.Exception ex, [NotNull] string message);

    void Fatal([NotNull] System.Type ownerType, [NotNull] string message);

    void Fatal([NotNull] System.Type ownerType, [NotNull] System.Exception ex, [NotNull] string message);
  }
}
