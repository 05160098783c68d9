/*
 * Runs statement nodes of a formula script and reports each outcome as an EvaluationResult2 of
 * kind Normal, Break, Continue, Return, Throw or Error, with an optional value and label.
 * Expressions are computed through the engine's Evaluate followed by Resolve, while nested
 * statements go back through the engine's Execute, which dispatches into these methods again.
 * Loops, labelled statements and selects absorb the Break and Continue results that match them and
 * pass any other non-normal result up unchanged. Several methods swap the engine's current scope
 * and put the previous one back, and loops check the cancellation scope on every pass.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using PortfolioManager;

internal sealed class ExpressionEvaluator
{
    /// <summary>
    /// Shared engine supplying evaluation, resolution, scopes, options and assignment for every
    /// method here.
    /// </summary>
    private readonly FormulaEngine _engine;

    public ExpressionEvaluator(FormulaEngine engine)
    {
        _engine = engine;
    }

    private EvaluationResult2 Execute(Expression2 node)
    {
        return _engine.Execute(node);
    }

    public EvaluationResult2 VisitEmpty(EmptyNode node)
    {
        return EvaluationResult2.Normal();
    }

    public EvaluationResult2 EvaluateSourceValue(SingleReferenceRecord node)
    {
        // Evaluate returns an object that Resolve turns into a FormulaValue; the same two-step
        // pattern is used wherever an expression's value is needed below.
        object value = _engine.Evaluate(node.Reference);
        return EvaluationResult2.Normal(_engine.Resolve(value));
    }

    public EvaluationResult2 EvaluateConditional(InNode node)
    {
        object condition = _engine.Evaluate(node.Operand);

        // A truthy condition runs Low; otherwise High runs when present, and with no High a false
        // condition gives an empty Normal result.
        if (ValueConverter2.IsTruthy(_engine.Resolve(condition)))
            return Execute(node.Low);

        if (null != node.High)
        {
            return Execute(node.High);
        }

        return EvaluationResult2.Normal();
    }

    public EvaluationResult2 EvaluateWithTarget(ReferencedTag node)
    {
        // The body's Text is set to the label before it runs, so loops and selects inside can
        // match Break and Continue labels against it. A Break with this exact label ends here as
        // Normal with the break's value; other results pass through.
        node.Parent.Text = node.Tag.label;

        EvaluationResult2 result = Execute(node.Parent);

        if (result.Kind() == ResultKind.Break)
        {
            if (result.Label() == node.Tag.label)
            {
                return EvaluationResult2.Normal(result.Value);
            }
        }

        return result;
    }

    public EvaluationResult2 EvaluateRepeat(ReferenceGroup node)
    {
        FormulaValue lastValue = Defaults2.Undefined;
        EvaluationResult2 result;
        bool repeat;

        // Do-while: the body runs before the condition is tested, so it always executes at least
        // once.
        do
        {
            CancellationScope.ThrowIfCancelled();

            result = Execute(node.Owner);

            // lastValue keeps the most recent non-null body value, so a later result without a
            // value does not erase it.
            if (result.Value != (FormulaValue)null)
            {
                lastValue = result.Value;
            }

            // Only a Continue whose label equals node.Text skips straight to the condition. A
            // Break with no label or this label ends the loop normally with lastValue. Any other
            // non-normal result leaves the loop unchanged.
            if (result.Kind() != ResultKind.Continue || result.Label() != node.Text)
            {
                if (result.Kind() == ResultKind.Break)
                {
                    if (result.Label() == null || result.Label() == node.Text)
                    {
                        return EvaluationResult2.Normal(lastValue);
                    }
                }

                if (result.Kind() != ResultKind.Normal)
                {
                    return result;
                }
            }

            object condition = _engine.Evaluate(node.Item);
            repeat = ValueConverter2.IsTruthy(_engine.Resolve(condition));
        }
        while (repeat);

        return EvaluationResult2.Normal(lastValue);
    }

    public EvaluationResult2 EvaluateWhileLoop(OrNode node)
    {
        FormulaValue lastValue = Defaults2.Undefined;
        EvaluationResult2 result;

        while (true)
        {
            CancellationScope.ThrowIfCancelled();

            object condition = _engine.Evaluate(node.Left);

            // The condition is tested before each pass, so a falsy first test returns Normal with
            // Undefined without running the body.
            if (!ValueConverter2.IsTruthy(_engine.Resolve(condition)))
            {
                return EvaluationResult2.Normal(lastValue);
            }

            result = Execute(node.Right);

            if (result.Value != (FormulaValue)null)
            {
                lastValue = result.Value;
            }

            // A Continue with this loop's label goes to the next test. A Break with no label or
            // this label ends normally. Any other non-normal result breaks out and is returned by
            // the statement after the loop.
            if (result.Kind() == ResultKind.Continue && result.Label() == node.Text)
            {
                continue;
            }

            if (result.Kind() == ResultKind.Break)
            {
                if (result.Label() == null || result.Label() == node.Text)
                {
                    return EvaluationResult2.Normal(lastValue);
                }
            }

            if (result.Kind() != ResultKind.Normal)
            {
                break;
            }
        }

        return result;
    }

    public EvaluationResult2 EvaluateForLoop(QueryNode node)
    {
        // The initializer runs once. A variable declaration executes as a statement; any other
        // initializer is evaluated and resolved, and its value is discarded.
        if (null != node.Owner)
        {
            if (node.Owner.NodeKind == FormulaNodeKind.VariableDeclaration)
            {
                Execute(node.Owner.As<Expression2>());
            }
            else
            {
                _engine.Resolve(_engine.Evaluate(node.Owner.As<ComponentBase>()));
            }
        }

        FormulaValue lastValue = Defaults2.Undefined;

        while (true)
        {
            CancellationScope.ThrowIfCancelled();

            // With no condition, the loop ends only through a Break, another non-normal result or
            // cancellation.
            if (node.Condition != null)
            {
                object condition = _engine.Evaluate(node.Condition);

                if (!ValueConverter2.IsTruthy(_engine.Resolve(condition)))
                {
                    return EvaluationResult2.Normal(lastValue);
                }
            }

            EvaluationResult2 result = Execute(node.WhenTrue);

            if (result.Value != (FormulaValue)null)
            {
                lastValue = result.Value;
            }

            if (result.Kind() == ResultKind.Break)
            {
                if (result.Label() == null || result.Label() == node.Text)
                {
                    return EvaluationResult2.Normal(lastValue);
                }
            }

            // A Continue with no label or this loop's label falls through to the update, and every
            // other non-normal result returns. For example, with node.Text "inner", a Continue
            // labelled "outer" is returned to the enclosing loop.
            if (result.Kind() != ResultKind.Continue || result.Label() != null && result.Label() != node.Text)
            {
                if (result.Kind() != ResultKind.Normal)
                {
                    return result;
                }
            }

            // WhenFalse serves as the update step. It runs after each pass, including continued
            // ones, and its value is discarded.
            if (node.WhenFalse != null)
            {
                object update = _engine.Evaluate(node.WhenFalse);
                _engine.Resolve(update);
            }
        }
    }

    public EvaluationResult2 EvaluateForEach(ExpressionNode node)
    {
        // The loop variable is the first declarator of a declaration or the operand itself. It is
        // evaluated to a reference that each key is assigned to.
        LabelledItem variable = node.Operand.NodeKind == FormulaNodeKind.VariableDeclaration
            ? node.Operand.As<ItemGroup2>().Groups.First().Key
            : node.Operand.As<LabelledItem>();

        CachedItemRequest target = _engine.Evaluate(variable) as CachedItemRequest;

        object source = _engine.Evaluate(node.Left);
        FormulaValue collection = _engine.Resolve(source);

        // An Undefined or Null source skips the body and gives an empty Normal result.
        if (collection == Defaults2.Undefined || collection == Defaults3.Null)
        {
            return EvaluationResult2.Normal();
        }

        ScriptObject current = ValueConverter2.ToScriptObject(_engine, collection);
        FormulaValue lastValue = Defaults3.Null;
        HashSet<string> visited = new HashSet<string>();

        // Walks the object and then its prototype chain. visited records every key seen, so a key
        // shadowed by a nearer object is not visited again, even when the nearer binding is not
        // enumerable.
        for (; current != null; current = current.Prototype())
        {
            // Keys are copied with ToArray before any body runs, so the body can change the
            // object's properties without disturbing this enumeration.
            foreach (string key in current.OwnProperties().Select(pair => pair.Key).ToArray())
            {
                if (visited.Contains(key))
                {
                    continue;
                }

                visited.Add(key);

                BindingBase binding = current.GetOwnProperty(key);

                if ((object)binding == (object)BindingBase.Undefined)
                {
                    continue;
                }

                if (binding.IsEnumerable().HasValue && binding.IsEnumerable().Value)
                {
                    _engine.Assign(target, key);

                    EvaluationResult2 result = Execute(node.Right);

                    if (result.Value != (FormulaValue)null)
                    {
                        lastValue = result.Value;
                    }

                    // Any Break ends the loop whatever its label, and a Continue of any label
                    // moves on to the next key.
                    if (result.Kind() == ResultKind.Break)
                    {
                        return EvaluationResult2.Normal(lastValue);
                    }

                    if (result.Kind() != ResultKind.Continue && result.Kind() != ResultKind.Normal)
                    {
                        return result;
                    }
                }
            }
        }

        return EvaluationResult2.Normal(lastValue);
    }

    public EvaluationResult2 EvaluateStringName(LinkedItem node)
    {
        // An unlabelled break carries a null label, which the loop methods above accept as ending
        // the innermost loop.
        string label = node.Reference != null ? node.Reference.label : null;
        return EvaluationResult2.Break(label);
    }

    public EvaluationResult2 EvaluateStringLabel(ValueBinding2 node)
    {
        string label = node.Source != null ? node.Source.label : null;
        return EvaluationResult2.Continue(label);
    }

    public EvaluationResult2 EvaluateOptionalValue(NotNode node)
    {
        // A return with no operand yields Undefined. The Return kind then travels up through
        // sequences and loops, since none of them absorbs it.
        if (node.Operand == null)
        {
            return EvaluationResult2.Return(Defaults2.Undefined);
        }

        object value = _engine.Evaluate(node.Operand);
        return EvaluationResult2.Return(_engine.Resolve(value));
    }

    public EvaluationResult2 EvaluateScoped(ChainedReferenceNode node)
    {
        object head = _engine.Evaluate(node.Head);
        // Resolves the head to a script object and makes it the current scope, with the previous
        // scope passed as its outer chain. A ValidationFailedException from the tail becomes a
        // Throw at this node's position. The finally block restores the previous scope on every
        // exit path.
        ScriptObject scopeObject = ValueConverter2.ToScriptObject(_engine, _engine.Resolve(head));

        ProviderChain previous = _engine.Scopes().Current();
        ProviderChain scope = ProviderChain.CreateWrapped(_engine, scopeObject, previous, true);
        _engine.Scopes().SetCurrent(scope);

        try
        {
            return Execute(node.Tail);
        }
        catch (ValidationFailedException exception)
        {
            return EvaluationResult2.Throw(exception.GetResult(), node.Position);
        }
        finally
        {
            _engine.Scopes().SetCurrent(previous);
        }
    }

    public EvaluationResult2 EvaluateSelect(BetweenNode node)
    {
        object source = _engine.Evaluate(node.Source);

        EvaluationResult2 result = EvaluateBranches(node.Keys, _engine.Resolve(source));

        // A Break labelled with the select's own Text ends the select as Normal with the break's
        // value.
        if (result.Kind() == ResultKind.Break)
        {
            if (result.Label() == node.Text)
            {
                return EvaluationResult2.Normal(result.Value);
            }
        }

        return result;
    }

    public EvaluationResult2 EvaluateBranches(IEnumerable<SeriesCollection> branches, FormulaValue value)
    {
        FormulaValue lastValue = Defaults2.Undefined;
        SeriesCollection defaultBranch = null;
        bool matched = false;

        // Cases are scanned in order. Once one strictly equals the value, matched stays true, so
        // that case and every later case with statements runs, the default included. Later case
        // expressions are still evaluated. A non-normal result such as Break stops the run.
        foreach (SeriesCollection branch in branches)
        {
            if (branch.Source == null)
            {
                defaultBranch = branch;
            }
            else if (ExpressionOperators.StrictEquals(_engine.Resolve(_engine.Evaluate(branch.Source)), value))
            {
                matched = true;
            }

            if (matched && branch.Series != null)
            {
                EvaluationResult2 result = EvaluateSequence(branch.Series);

                if (result.Kind() != ResultKind.Normal)
                {
                    return result;
                }

                lastValue = result.GetValue();
            }
        }

        // The default runs here only when nothing matched. Example with cases 1, default, 2: value
        // 3 runs the default alone, while value 1 runs case 1, the default and case 2.
        if (!matched && defaultBranch != null)
        {
            EvaluationResult2 result = EvaluateSequence(defaultBranch.Series);

            if (result.Kind() != ResultKind.Normal)
            {
                return result;
            }

            lastValue = result.GetValue();
        }

        return EvaluationResult2.Normal(lastValue);
    }

    public EvaluationResult2 EvaluateSequence(IEnumerable<Expression2> nodes)
    {
        EvaluationResult2 result = EvaluationResult2.Normal();
        EvaluationResult2 previous = result;

        // Stops at the first non-normal result. If that result has no value, the previous
        // statement's value is carried, so a Break after an expression statement reports that
        // expression's value.
        foreach (Expression2 node in nodes)
        {
            CancellationScope.ThrowIfCancelled();

            try
            {
                result = Execute(node);

                if (result.Kind() != ResultKind.Normal)
                {
                    return new EvaluationResult2(result.Kind(), result.Value ?? previous.Value, result.Label(), result.Location(), result.ErrorInfo());
                }

                previous = result;
            }
            catch (ValidationFailedException exception)
            {
                SourceRange position = exception.GetLocation().HasValue() ? exception.GetLocation().Value : node.Position;
                return EvaluationResult2.Throw(exception.GetResult(), position);
            }
            catch (DivideByZeroException exception)
            {
                return EvaluationResult2.Error(ExceptionDispatchInfo.Capture(exception));
            }
            catch (TargetInvocationException exception)
            {
                Exception inner = exception.InnerException ?? exception;

                if (_engine.Options().IsHandled(inner))
                {
                    return EvaluationResult2.Error(ExceptionDispatchInfo.Capture(inner));
                }

                throw inner;
            }
        }

        // An empty sequence ends here with the initial Normal result.
        return new EvaluationResult2(result.Kind(), result.GetValue(), result.Label(), result.Location(), result.ErrorInfo());
    }

    public EvaluationResult2 EvaluateThrow(ThrowNode node)
    {
        object value = _engine.Evaluate(node.Value);
        // Produces a Throw result rather than raising a .NET exception; EvaluateWithHandlers and
        // the callers inspect the kind.
        return EvaluationResult2.Throw(_engine.Resolve(value), node.Position);
    }

    public EvaluationResult2 EvaluateWithHandlers(ComparisonNode node)
    {
        EvaluationResult2 result = Execute(node.Left);

        // Handlers see only Throw and Error results, and only when at least one handler exists.
        if (result.Kind() == ResultKind.Throw || result.Kind() == ResultKind.Error)
        {
            if (node.Criteria.Any())
            {
                FormulaValue thrown;

                // A Throw passes the result itself to Resolve to get the thrown value, while an
                // Error turns the captured .NET exception into a script value.
                if (result.Kind() == ResultKind.Throw)
                {
                    thrown = _engine.Resolve((object)result);
                }
                else
                {
                    thrown = FormulaValue.FromException(_engine, result.ErrorInfo().SourceException);
                }

                // Each handler runs in a new root scope over the current one, with its name bound
                // to the thrown value. result ends up as the last handler's result.
                foreach (PairedLink handler in node.Criteria)
                {
                    ProviderChain previous = _engine.Scopes().Current();
                    ProviderChain scope = ProviderChain.CreateRoot(_engine, previous);

                    scope.GetItem().CreateBinding(handler.Key.label, false);
                    scope.GetItem().SetObject(handler.Key.label, thrown, false);

                    _engine.Scopes().SetCurrent(scope);
                    result = Execute(handler.Link);
                    _engine.Scopes().SetCurrent(previous);
                }
            }
        }

        // The finally block always runs. Its result replaces the earlier one only when it is not
        // Normal; for example, a Return there overrides a pending Throw.
        if (node.Right != null)
        {
            EvaluationResult2 finalResult = Execute(node.Right);

            if (finalResult.Kind() == ResultKind.Normal)
            {
                return result;
            }

            return finalResult;
        }

        return result;
    }

    public EvaluationResult2 EvaluateBlock(LinkedModelSet node)
    {
        return EvaluateSequence(node.BaseItems);
    }

    public EvaluationResult2 EvaluateAssignments(ItemGroup2 node)
    {
        foreach (NodeLink link in node.Groups)
        {
            // Declarators without an initializer are skipped, leaving the variable unchanged.
            if (link.Next == null)
            {
                continue;
            }

            CachedItemRequest target = _engine.Evaluate(link.Key) as CachedItemRequest;

            // A target that does not evaluate to a reference is rejected with ArgumentException.
            if (target == null)
            {
                throw new ArgumentException();
            }

            // In strict code, assigning to either of two names from StringResolver on a
            // settings-store base is a syntax error raised as ValidationFailedException at this
            // node.
            if (target.IsStrict() && target.GetItem().Is<SettingsStoreBase>())
            {
                if (target.GetName() == StringResolver.GetString(-997473178) || target.GetName() == StringResolver.GetString(-997473098))
                {
                    throw new ValidationFailedException(_engine.GetSyntaxError(), node.Position);
                }
            }

            FormulaValue value = _engine.Resolve(_engine.Evaluate(link.Next));
            _engine.Assign(target, value);
        }

        return EvaluationResult2.Normal(Defaults2.Undefined);
    }

    public EvaluationResult2 EvaluateGroup(GroupNode node)
    {
        return EvaluateSequence(node.Children);
    }

    public EvaluationResult2 EvaluateDebugBreak(DebugNode node)
    {
        // Acts only when the options enable debugging: a debugger is launched if none is attached,
        // then execution pauses.
        if (_engine.Options().IsDebuggingEnabled())
        {
            if (!Debugger.IsAttached)
            {
                Debugger.Launch();
            }

            Debugger.Break();
        }

        return EvaluationResult2.Normal();
    }
}
