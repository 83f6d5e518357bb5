// Stand-in for the maker's shared base library (not available here): the argument and state
// checks that the three parts call, written from their callers.
using System;

namespace Sitecore.Diagnostics.Base
{
  public static class Assert
  {
    public static void ArgumentNotNull(object argument, string argumentName)
    {
      if (argument == null)
      {
        throw new ArgumentNullException(argumentName);
      }
    }

    public static void ArgumentNotNullOrEmpty(string argument, string argumentName)
    {
      ArgumentNotNull(argument, argumentName);
      if (argument.Length == 0)
      {
        throw new ArgumentException("Value should not be empty.", argumentName);
      }
    }

    public static void ArgumentCondition(bool condition, string argumentName, string message)
    {
      if (!condition)
      {
        throw new ArgumentException(message, argumentName);
      }
    }

    public static void IsNotNull(object value, string message)
    {
      IsTrue(value != null, message);
    }

    public static void IsTrue(bool condition, string message)
    {
      if (!condition)
      {
        throw new InvalidOperationException(message);
      }
    }
  }

  public static class AssertExtensions
  {
    /// <summary>
    /// Returns the value itself, so a check can stand inside an expression.
    /// </summary>
    public static T IsNotNull<T>(this T value, string message = null) where T : class
    {
      Assert.IsNotNull(value, message ?? $"The {typeof(T).Name} value should not be null.");
      return value;
    }
  }
}
