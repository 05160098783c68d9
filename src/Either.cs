/*
 * Two-case value holders behind IPairMapper, built by Left and Right. Each object holds one value,
 * and callers get it out only by handing a function for each case to Dispatch. Map and Bind change
 * only a right value: a left value passes through under the new right type. So a chain of Bind
 * calls stops running its functions at the first Left, which then comes out of the final Dispatch.
 */
using System;

internal static class Either
{
    public static IPairMapper<LeftT, RightT> Left<LeftT, RightT>(LeftT value)
        => new LeftEither<LeftT, RightT>(value);

    public static IPairMapper<LeftT, RightT> Right<LeftT, RightT>(RightT value)
        => new RightEither<LeftT, RightT>(value);

    sealed class RightEither<LeftT, RightT> : IPairMapper<LeftT, RightT>
    {
        readonly RightT value;

        public RightEither(RightT value)
        {
            this.value = value;
        }

        public T Dispatch<T>(Func<LeftT, T> selectingLeft, Func<RightT, T> selectingRight)
        {
            // Only the right-side function is checked and called, so a null left function is
            // accepted here.
            if (selectingRight == null)
            {
                throw new ArgumentNullException(nameof(selectingRight));
            }
            return selectingRight(value);
        }

        public void Dispatch(Action<LeftT> selectingLeft, Action<RightT> selectingRight)
        {
            if (selectingRight == null)
            {
                throw new ArgumentNullException(nameof(selectingRight));
            }
            selectingRight(value);
        }

        public IPairMapper<LeftT, T> Map<T>(Func<RightT, T> valueSelector)
        {
            if (valueSelector == null)
            {
                throw new ArgumentNullException(nameof(valueSelector));
            }
            // Map wraps the result back in Right, while Bind returns the function's result as it
            // is, which may be a Left.
            return Right<LeftT, T>(valueSelector(value));
        }

        public IPairMapper<LeftT, T> Bind<T>(Func<RightT, IPairMapper<LeftT, T>> bindingExpression)
        {
            if (bindingExpression == null)
            {
                throw new ArgumentNullException(nameof(bindingExpression));
            }
            return bindingExpression(value);
        }
    }

    sealed class LeftEither<LeftT, RightT> : IPairMapper<LeftT, RightT>
    {
        readonly LeftT value;

        public LeftEither(LeftT value)
        {
            this.value = value;
        }

        public T Dispatch<T>(Func<LeftT, T> selectingLeft, Func<RightT, T> selectingRight)
        {
            // Only the left-side function is checked; a null right function is accepted here.
            if (selectingLeft == null)
            {
                throw new ArgumentNullException(nameof(selectingLeft));
            }
            return selectingLeft(value);
        }

        public void Dispatch(Action<LeftT> selectingLeft, Action<RightT> selectingRight)
        {
            if (selectingLeft == null)
            {
                throw new ArgumentNullException(nameof(selectingLeft));
            }
            selectingLeft(value);
        }

        public IPairMapper<LeftT, T> Map<T>(Func<RightT, T> valueSelector)
        {
            // The selector is checked for null but never called; the left value is copied into a
            // new Left whose right type is T.
            if (valueSelector == null)
            {
                throw new ArgumentNullException(nameof(valueSelector));
            }
            return Left<LeftT, T>(value);
        }

        public IPairMapper<LeftT, T> Bind<T>(Func<RightT, IPairMapper<LeftT, T>> bindingExpression)
        {
            if (bindingExpression == null)
            {
                throw new ArgumentNullException(nameof(bindingExpression));
            }
            // Bind skips the binding function the same way, so a failure held in a Left carries
            // through every later step.
            return Left<LeftT, T>(value);
        }
    }
}
