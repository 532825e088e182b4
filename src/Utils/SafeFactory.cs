/*
 * Wraps Activator.CreateInstance so that an exception thrown inside a constructor, such as a
 * FormatException, reaches the caller as itself instead of inside a TargetInvocationException; a
 * wrapper with no inner exception is rethrown unchanged.
 */
using System.Reflection;

namespace T2200DocAutomation.Core.Utils;

/// <summary>
/// Create instances with visible error messages, if any occurred during creation.
/// </summary>
public static class SafeFactory
{
    public static T CreateInstance<T>(params object[] args)
    {
        try
        {
            return (T) Activator.CreateInstance(typeof(T), args)!;
        }
        catch (TargetInvocationException tie)
        {
            if (tie.InnerException != null)
                throw tie.InnerException;
            throw;
        }
    }

    public static object CreateInstance(Type type, params object[] args)
    {
        try
        {
            return Activator.CreateInstance(type, args)!;
        }
        catch (TargetInvocationException tie)
        {
            if (tie.InnerException != null)
                throw tie.InnerException;
            throw;
        }
    }
}
