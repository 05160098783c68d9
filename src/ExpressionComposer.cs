/*
 * Rewrites lambda expression trees with expression visitors so that predicates and lambdas can be
 * combined into one tree. ReplaceParameter and ReplaceParameterWithLambda rebuild every lambda in
 * the tree, changing its parameter list and body together. The delegate type of the result comes
 * from the rebuilt parameters, so the caller's OutputT must match it. And and Or instead rebind
 * the right predicate onto the left one's parameter, so the combined body uses a single parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

/// <summary>
/// Provides helpers to compose lambda expressions.
/// </summary>
public static class ExpressionComposer
{
    #region Methods

    /// <summary>
    /// Replaces the specified parameter of a lambda expression with an expression.
    /// </summary>
    public static Expression<OutputT> ReplaceParameter<InputT, OutputT>(Expression<InputT> expression,
        ParameterExpression parameter, Expression replacement)
    {
        ParameterSubstitutor substitutor = new ParameterSubstitutor(parameter, replacement);
        // The cast throws InvalidCastException when OutputT differs from the inferred delegate
        // type; for example, replacing b in (a, b) => a + b with a constant 1 yields a => a + 1, a
        // Func<int, int>.
        return (Expression<OutputT>)substitutor.Visit(expression);
    }

    /// <summary>
    /// Replaces the specified parameter of a lambda expression with the body of another lambda 
    /// expression, taking over its parameters.
    /// </summary>
    public static Expression<OutputT> ReplaceParameterWithLambda<InputT, OutputT, TargetDelegateT>(
        Expression<InputT> expression, ParameterExpression parameter, Expression<TargetDelegateT> replacement)
    {
        ParameterInliner<TargetDelegateT> inliner = new ParameterInliner<TargetDelegateT>(parameter, replacement);
        // For example, replacing b in (a, b) => a * b with c => c + 1 yields (a, c) => a * (c +
        // 1).
        return (Expression<OutputT>)inliner.Visit(expression);
    }

    /// <summary>
    /// Combines two predicates with a conditional AND.
    /// </summary>
    public static Expression<Func<T, bool>> And<T>(this Expression<Func<T, bool>> left,
        Expression<Func<T, bool>> right)
    {
        ParameterExpression parameter = left.Parameters[0];
        // Both bodies must reference the same ParameterExpression; otherwise the right body would
        // use a parameter the new lambda does not declare, and compiling it would fail.
        ParameterSwapper swapper = new ParameterSwapper(right.Parameters[0], parameter);
        // AndAlso short-circuits, so x => x > 1 combined with y => y < 5 becomes x => x > 1 && x <
        // 5, and the right test runs only when the left one is true.
        return Expression.Lambda<Func<T, bool>>(Expression.AndAlso(left.Body, swapper.Visit(right.Body)), parameter);
    }

    /// <summary>
    /// Combines two predicates with a conditional OR.
    /// </summary>
    public static Expression<Func<T, bool>> Or<T>(this Expression<Func<T, bool>> left,
        Expression<Func<T, bool>> right)
    {
        ParameterExpression parameter = left.Parameters[0];
        ParameterSwapper swapper = new ParameterSwapper(right.Parameters[0], parameter);
        // OrElse evaluates the right body only when the left one is false.
        return Expression.Lambda<Func<T, bool>>(Expression.OrElse(left.Body, swapper.Visit(right.Body)), parameter);
    }

    #endregion

    #region Private Types

    private sealed class ParameterSubstitutor : ExpressionVisitor
    {
        private readonly ParameterExpression _parameter;
        private readonly Expression _replacement;

        public ParameterSubstitutor(ParameterExpression parameter, Expression replacement)
        {
            _parameter = parameter;
            _replacement = replacement;
        }

        /// <summary>
        /// Every lambda in the tree is rebuilt without the replaced parameter, so the resulting
        /// delegate has one argument fewer.
        /// </summary>
        protected override Expression VisitLambda<T>(Expression<T> node)
        {
            IEnumerable<ParameterExpression> parameters = node.Parameters.Where(p => p != _parameter);
            return Expression.Lambda(Visit(node.Body), parameters);
        }

        protected override Expression VisitParameter(ParameterExpression node)
        {
            if (node == _parameter)
                return _replacement;
            return base.VisitParameter(node);
        }
    }

    private sealed class ParameterInliner<TDelegate> : ExpressionVisitor
    {
        private readonly ParameterExpression _parameter;
        private readonly Expression<TDelegate> _replacement;

        public ParameterInliner(ParameterExpression parameter, Expression<TDelegate> replacement)
        {
            _parameter = parameter;
            _replacement = replacement;
        }

        /// <summary>
        /// The replaced parameter's slot in the list is filled by all of the replacement's
        /// parameters, in their order.
        /// </summary>
        protected override Expression VisitLambda<T>(Expression<T> node)
        {
            IEnumerable<ParameterExpression> parameters = node.Parameters.SelectMany<ParameterExpression, ParameterExpression>(p =>
            {
                if (p == _parameter)
                    return _replacement.Parameters;
                return ChartSeriesFactory.Yield<ParameterExpression>(p);
            });
            return Expression.Lambda(Visit(node.Body), parameters);
        }

        protected override Expression VisitParameter(ParameterExpression node)
        {
            // The parameter becomes the replacement's body, which refers to the parameters just
            // added to the enclosing lambda.
            if (node == _parameter)
                return _replacement.Body;
            return base.VisitParameter(node);
        }
    }

    private sealed class ParameterSwapper : ExpressionVisitor
    {
        private readonly ParameterExpression _source;
        private readonly ParameterExpression _target;

        public ParameterSwapper(ParameterExpression source, ParameterExpression target)
        {
            _source = source;
            _target = target;
        }

        protected override Expression VisitParameter(ParameterExpression node)
        {
            // Any parameter other than the source is left unchanged.
            if (_source != node)
                return base.VisitParameter(node);
            return _target;
        }
    }

    #endregion
}
