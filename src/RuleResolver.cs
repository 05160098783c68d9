using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

/// <summary>
/// Tracks nested function calls while a formula is evaluated and decides whether the current region
/// is included or excluded. filterStartCount holds the call depth at which that decision was made.
/// </summary>
internal sealed class RuleResolver
{
    private ValueResult filterType;
    private int filterStartCount;
    private readonly FormulaEngine engine;
    private readonly ReentrantCallTracker callTracker;
    private readonly List<IndexedLabel> rules;
    private ValueFactory deciders;
    private CreateHandler fallbackDeciders;

    internal RuleResolver(FormulaEngine engine)
    {
        this.engine = engine;
        this.callTracker = new ReentrantCallTracker();
        this.rules = new List<IndexedLabel>();
        this.Reset();
    }

    public FormulaEngine GetOwner()
    {
        return this.engine;
    }

    public IIndexedSource GetItems()
    {
        return this.callTracker;
    }

    public List<IndexedLabel> GetRules()
    {
        return this.rules;
    }

    /// <summary>
    /// Lock-free update: it retries until no other thread swapped the delegate between the read and
    /// the CompareExchange, so concurrent add or remove calls never lose a handler.
    /// </summary>
    public void AddDecider(ValueFactory decider)
    {
        ValueFactory current = this.deciders;
        ValueFactory previous;
        do
        {
            previous = current;
            ValueFactory combined = (ValueFactory)Delegate.Combine(previous, decider);
            current = Interlocked.CompareExchange(ref this.deciders, combined, previous);
        }
        while (current != previous);
    }

    /// <summary>
    /// Removing a handler that was never added leaves the delegate unchanged.
    /// </summary>
    public void RemoveDecider(ValueFactory decider)
    {
        ValueFactory current = this.deciders;
        ValueFactory previous;
        do
        {
            previous = current;
            ValueFactory remaining = (ValueFactory)Delegate.Remove(previous, decider);
            current = Interlocked.CompareExchange(ref this.deciders, remaining, previous);
        }
        while (current != previous);
    }

    public void AddFallbackDecider(CreateHandler decider)
    {
        CreateHandler current = this.fallbackDeciders;
        CreateHandler previous;
        do
        {
            previous = current;
            CreateHandler combined = (CreateHandler)Delegate.Combine(previous, decider);
            current = Interlocked.CompareExchange(ref this.fallbackDeciders, combined, previous);
        }
        while (current != previous);
    }

    public void RemoveFallbackDecider(CreateHandler decider)
    {
        CreateHandler current = this.fallbackDeciders;
        CreateHandler previous;
        do
        {
            previous = current;
            CreateHandler remaining = (CreateHandler)Delegate.Remove(previous, decider);
            current = Interlocked.CompareExchange(ref this.fallbackDeciders, remaining, previous);
        }
        while (current != previous);
    }

    internal void Reset()
    {
        this.callTracker.Reset();
        this.filterType = ValueResult.Undecided;
        this.filterStartCount = default(int);
    }

    /// <summary>
    /// Runs when a call is left. It pops one level, never below zero. An Included decision ends
    /// once depth drops below the recorded depth, e.g. recorded at 3, cleared at 2. An Excluded
    /// decision ends when depth returns to the recorded value, e.g. recorded at 3, entered to 4,
    /// left back to 3.
    /// </summary>
    internal void UpdateState()
    {
        if (this.callTracker.Count > 0)
        {
            this.callTracker.Leave();
        }

        if (this.filterType == ValueResult.Included && this.callTracker.Count < this.filterStartCount)
        {
            this.filterStartCount = this.callTracker.Count;
            this.filterType = ValueResult.Undecided;
            return;
        }

        if (this.filterType == ValueResult.Excluded && this.callTracker.Count == this.filterStartCount)
        {
            this.filterStartCount = this.callTracker.Count;
            this.filterType = ValueResult.Undecided;
        }
    }

    internal int IndexOfItem(FunctionSignature signature)
    {
        return this.callTracker.Enter(signature);
    }

    /// <summary>
    /// A matching rule gives the fallback deciders the first say. Regular deciders run only if that
    /// yields nothing and no decision is pending. With several handlers, a multicast delegate
    /// returns the last handler's result.
    /// </summary>
    internal void Evaluate(Expression2 expression)
    {
        if (expression == null)
            return;

        ValueResult previousType = this.filterType;
        // Rule text may be compiled here. FirstOrDefault stops at the first match, so later rules
        // are not evaluated.
        IndexedLabel rule = this.GetRules().FirstOrDefault(r => this.IsRuleApplicable(expression, r));
        bool decided = false;

        if (rule != null)
        {
            CalculationContextArgs fallbackArgs = this.CreateContextArgs(expression);
            ValueResult? fallbackResult = this.InvokeFallbackDeciders(fallbackArgs);
            if (fallbackResult.HasValue)
            {
                this.filterType = fallbackResult.Value;
                decided = true;
            }
        }

        if (!decided && this.filterType == ValueResult.Undecided)
        {
            CalculationContextArgs args = this.CreateContextArgs(expression);
            ValueResult? result = this.InvokeDeciders(args);
            if (result.HasValue)
            {
                this.filterType = result.Value;
            }
        }

        if (previousType == ValueResult.Undecided && this.filterType == ValueResult.Included)
        {
            this.filterStartCount = this.callTracker.Count;
            return;
        }

        // An exclusion is kept only for a single reference to an ItemSequence. Any other expression
        // reverts to Undecided, so the exclusion does not outlast this step.
        if (previousType == ValueResult.Undecided && this.filterType == ValueResult.Excluded)
        {
            SingleReferenceRecord record = expression as SingleReferenceRecord;
            if (record != null && record.Reference is ItemSequence)
            {
                this.filterStartCount = this.callTracker.Count;
                return;
            }

            this.filterType = ValueResult.Undecided;
        }
    }

    private bool IsRuleApplicable(Expression2 expression, IndexedLabel rule)
    {
        if (!(rule.Start() == expression.Range.From.Line && rule.End() >= expression.Range.From.Column))
        {
            return false;
        }

        if (!(rule.Start() < expression.Range.To.Line
              || (rule.Start() == expression.Range.To.Line && rule.End() <= expression.Range.To.Column)))
        {
            return false;
        }

        // Rule text must evaluate to a boolean, otherwise this throws. Empty text always applies.
        if (!string.IsNullOrEmpty(rule.Text()))
        {
            FormulaValue value = this.GetOwner().Compile(rule.Text()).Evaluate();
            if (value.IsBoolean())
            {
                return value.ToBoolean();
            }

            throw new Exception(StringResolver.GetString(-997460537));
        }

        return true;
    }

    private CalculationContextArgs CreateContextArgs(Expression2 expression)
    {
        CalculationContextArgs args = new CalculationContextArgs();
        args.SetSecondary(expression);
        args.SetPrimary(this.callTracker);

        if (this.GetOwner().GetScope() != null && this.GetOwner().GetScope().GetProviderChain() != null)
        {
            ProviderChain chain = this.GetOwner().GetScope().GetProviderChain();
            args.SetForwardLookup(CollectFirstLookup(chain));
            args.SetReverseLookup(CollectChainLookup(chain));
        }

        return args;
    }

    /// <summary>
    /// The forward lookup holds only the first provider's values, while the reverse lookup merges
    /// the whole chain.
    /// </summary>
    private static Dictionary<string, FormulaValue> CollectFirstLookup(ProviderChain chain)
    {
        Dictionary<string, FormulaValue> values = new Dictionary<string, FormulaValue>();
        if (chain != null && chain.GetItem() != null)
        {
            CollectValues(chain, values);
        }

        return values;
    }

    private static Dictionary<string, FormulaValue> CollectChainLookup(ProviderChain chain)
    {
        Dictionary<string, FormulaValue> values = new Dictionary<string, FormulaValue>();
        // The walk stops at the first link without an item, even if later links exist.
        for (ProviderChain current = chain; current != null && current.GetItem() != null; current = current.GetNext())
        {
            CollectValues(current, values);
        }

        return values;
    }

    private static void CollectValues(ProviderChain chain, Dictionary<string, FormulaValue> values)
    {
        string[] keys = chain.GetItem().GetKeys();
        for (int i = 0; i < keys.Length; i++)
        {
            string key = keys[i];
            // Keys already collected are skipped, so an earlier provider shadows later ones and
            // Add never meets a duplicate key.
            if (!values.ContainsKey(key))
            {
                chain.GetItem().GetObject(key, false).OnValue<IExpressionEvaluator>(value => values.Add(key, value));
            }
        }
    }

    private ValueResult? InvokeDeciders(CalculationContextArgs args)
    {
        // Copied to a local first so that a concurrent removal cannot null the field between the
        // check and the call.
        ValueFactory handler = this.deciders;
        if (handler != null)
        {
            return handler(this, args);
        }

        return null;
    }

    private ValueResult? InvokeFallbackDeciders(CalculationContextArgs args)
    {
        CreateHandler handler = this.fallbackDeciders;
        if (handler != null)
        {
            return handler(this, args);
        }

        return null;
    }
}
