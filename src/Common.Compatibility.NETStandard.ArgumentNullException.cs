/*
 * Argument-checking helpers that throw ArgumentException, ArgumentOutOfRangeException or
 * ArgumentNullException when a condition holds, plus two empty serializable exception types. Each
 * helper is marked DebuggerStepThrough so the debugger steps over it, and the RequireNotNull
 * variants return their argument so a check can sit inline in an assignment.
 */
using System;
using System.Diagnostics;

internal static class ArgumentGuard {
    [DebuggerStepThrough]
    public static void ThrowIf(bool condition) {
        if(condition) {
            throw new ArgumentException();
        }
    }

    [DebuggerStepThrough]
    public static void ThrowIfWithMessage(bool condition, string parameter, string errorMsg) {
        if(condition) {
            throw new ArgumentException(errorMsg, parameter);
        }
    }

    [DebuggerStepThrough]
    public static void ThrowIfEmpty(string parameter, string errorMsg) {
        // Throws on every call; the only choice is whether a null or empty errorMsg is left out,
        // so the exception keeps its default message.
        if(string.IsNullOrEmpty(errorMsg)) {
            throw new ArgumentOutOfRangeException(parameter);
        } else {
            throw new ArgumentOutOfRangeException(parameter, errorMsg);
        }
    }

    //
    // Summary:
    //     Throws an System.ArgumentNullException if the given object is null.
    //
    // Parameters:
    //   objToCheck:
    //     The object to check.
    //
    //   errorMsg:
    //     The error message to use if the check fails.
    [DebuggerStepThrough]
    public static T RequireNotNull<T>(T objToCheck, string errorMsg) where T : class {
        if(objToCheck == null) {
            throw new ArgumentNullException(errorMsg);
        }
        return objToCheck;
    }

    [DebuggerStepThrough]
    public static T RequireNotNullAny<T>(T objToCheck, string errorMsg) {
        if(objToCheck == null) {
            throw new ArgumentNullException(errorMsg);
        }
        return objToCheck;
    }

    [DebuggerStepThrough]
    public static void ThrowIfEmptyWhen(bool objToCheck, string parameter, string errorMsg) {
        // Delegates to ThrowIfEmpty only when the flag is true, so a false flag returns without
        // throwing.
        if(objToCheck) {
            ThrowIfEmpty(parameter, errorMsg);
        }
    }

    [DebuggerStepThrough]
    public static void ThrowIfNullUnlessDefault<T>(object objToCheck, string errorMsg) {
        // Throws only for a non-nullable value type: with T = int, default(T) is 0, so a null
        // object throws; with T = string or int?, default(T) is null and null passes.
        if(objToCheck == null && default(T) != null) {
            throw new ArgumentNullException(errorMsg);
        }
    }

    [DebuggerStepThrough]
    public static void ThrowIfNotOneDimensional(Array objToCheck, string errorMsg) {
        // A null array passes; a rank-2 array such as int[2,3] throws, with errorMsg used as the
        // parameter name.
        if(objToCheck != null && objToCheck.Rank != 1)
            throw new ArgumentException("Argument is a Multi-Dimensional Array; must be a single dimension Array.", errorMsg);
    }

    [DebuggerStepThrough]
    public static void ThrowInvalidType(object objToCheck, Type expectedType) {
        throw new ArgumentException(string.Format("Expected Value of type {0} but got value of type {1}", objToCheck, expectedType), "errorMsg");
    }
}

[Serializable]
public class BaseApplicationException : ApplicationException {
}

[Serializable]
internal sealed class SecureApplicationException : BaseApplicationException {
}
