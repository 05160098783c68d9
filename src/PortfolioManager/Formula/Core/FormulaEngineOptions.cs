using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// The settings of one formula engine: strict mode, the statement and recursion limits, and
/// whether formulas may declare their own functions.
/// </summary>
public sealed class FormulaEngineOptions
{
    /// <summary>0 means no limit.</summary>
    public int MaxNumberOfStatementIterations { get; set; }

    /// <summary>0 means no limit.</summary>
    public int MaxRecursionDepth { get; set; }

    public bool EnableUserFunctions { get; set; }

    public bool IsStrict { get; private set; }

    public void EnableStrictMode() => IsStrict = true;

    public void SetMaxStatements(int value) => MaxNumberOfStatementIterations = value;

    public void SetMaxRecursionDepth(int value) => MaxRecursionDepth = value;

    /// <summary>No .NET exception is turned into a script error; each leaves the engine.</summary>
    public bool IsHandled(Exception exception) => false;

    public bool IsDebuggingEnabled() => false;

    /// <summary>The culture numbers are written with for display (toLocaleString).</summary>
    public System.Globalization.CultureInfo GetCulture() => System.Globalization.CultureInfo.CurrentCulture;

    private readonly List<Assembly> lookupAssemblies = new List<Assembly>();

    /// <summary>Assemblies searched for a type a formula names by its path.</summary>
    public IList<Assembly> GetLookupAssemblies() => lookupAssemblies;
}

/// <summary>
/// The scopes a formula runs in now: the innermost scope names are looked up in, the scope its
/// declarations are bound in, the value of this, and whether strict rules apply.
/// </summary>
internal sealed class ScopeContext
{
    private readonly ProviderChain variables;
    private readonly bool strict;
    private ProviderChain current;

    public ScopeContext(ProviderChain current, ProviderChain variables, FormulaValue thisValue, bool strict = false)
    {
        this.current = current;
        this.variables = variables;
        this.strict = strict;
        ThisValue = thisValue;
    }

    public FormulaValue ThisValue { get; }

    public ProviderChain Current() => current;

    public void SetCurrent(ProviderChain value) => current = value;

    public ProviderChain Variables() => variables;
    public ProviderChain GetRoot() => current;
    public ProviderChain GetProviderChain() => current;
    public ProviderChain GetProviders() => current;
    public FormulaValue GetScopeObject() => ThisValue;

    public bool IsStrict() => strict;
}
