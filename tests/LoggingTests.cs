/*
 * Sends log4net output to a MemoryAppender configured once on the repository of the provider's
 * assembly. It checks that Log4NetLogProvider logs every level, with and without an exception,
 * under the owner type's logger name, and that it rejects null arguments by parameter name.
 */
using System;
using System.Linq;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using Sitecore.Diagnostics.Logging;
using Xunit;

namespace Tests
{
  public class LoggingTests
  {
    private static readonly MemoryAppender Appender = new MemoryAppender();

    static LoggingTests()
    {
      BasicConfigurator.Configure(LogManager.GetRepository(typeof(Log4NetLogProvider).Assembly), Appender);
    }

    [Fact]
    public void EveryLevelArrivesWithMessageLoggerAndException()
    {
      ILogProvider provider = new Log4NetLogProvider();
      var ex = new InvalidOperationException("boom");
      // The appender is static and shared by both tests, so it is cleared first, and events are
      // also filtered by logger name.
      Appender.Clear();

      provider.Debug(typeof(LoggingTests), "debug");
      provider.Debug(typeof(LoggingTests), ex, "debug ex");
      provider.Info(typeof(LoggingTests), "info");
      provider.Info(typeof(LoggingTests), ex, "info ex");
      provider.Warn(typeof(LoggingTests), "warn");
      provider.Warn(typeof(LoggingTests), ex, "warn ex");
      provider.Error(typeof(LoggingTests), "error");
      provider.Error(typeof(LoggingTests), ex, "error ex");
      provider.Fatal(typeof(LoggingTests), "fatal");
      provider.Fatal(typeof(LoggingTests), ex, "fatal ex");

      var events = Appender.GetEvents().Where(x => x.LoggerName == typeof(LoggingTests).FullName).ToArray();
      var levels = new[] { Level.Debug, Level.Info, Level.Warn, Level.Error, Level.Fatal };
      // Each level appears twice in call order: for example Debug with "debug" and no exception,
      // then Debug with "debug ex" and ex.
      Assert.Equal(levels.SelectMany(x => new[] { x, x }), events.Select(x => x.Level));
      Assert.Equal(levels.SelectMany(x => new[] { x.Name.ToLowerInvariant(), x.Name.ToLowerInvariant() + " ex" }), events.Select(x => x.RenderedMessage));
      Assert.Equal(levels.SelectMany(x => new[] { null, ex }), events.Select(x => x.ExceptionObject));
    }

    [Fact]
    public void NullArgumentsAreRejected()
    {
      var provider = new Log4NetLogProvider();

      // A null owner type, message or exception each throws ArgumentNullException naming that
      // parameter.
      Assert.Equal("ownerType", Assert.Throws<ArgumentNullException>(() => provider.Info(null, "info")).ParamName);
      Assert.Equal("message", Assert.Throws<ArgumentNullException>(() => provider.Warn(typeof(LoggingTests), null)).ParamName);
      Assert.Equal("ex", Assert.Throws<ArgumentNullException>(() => provider.Error(typeof(LoggingTests), null, "error")).ParamName);
    }
  }
}
