/*
 * Implements the formula language's binary arithmetic, equality and less-than operators over
 * FormulaValue. Each arithmetic operator first reduces both operands with ToPrimitive, then picks
 * a domain: decimal if either side is decimal, otherwise double. Add also switches to string
 * concatenation when either side is a string. Multiply, Divide and Modulo return Undefined at once
 * when either operand is the Undefined sentinel. LooseEquals coerces mismatched kinds step by step
 * and recurses until StrictEquals decides, while Identical compares primitive kinds and tells NaN
 * and signed zeros apart.
 */
using System;

  internal sealed class ExpressionOperators {
    /// <summary>
    /// String beats decimal and decimal beats double. A decimal plus a string concatenates the two
    /// string forms, while decimal 1.5 plus number 2 gives decimal 3.5.
    /// </summary>
    public static FormulaValue Add(FormulaValue left, FormulaValue right) {
      FormulaValue x = ValueConverter2.ToPrimitive(left, ConversionHint.None);
      FormulaValue y = ValueConverter2.ToPrimitive(right, ConversionHint.None);

      if (x.IsString() || y.IsString()) {
        return ValueConverter2.ToStringValue(x) + ValueConverter2.ToStringValue(y);
      }
      // One decimal operand pulls the other into decimal, so a double mixed with a decimal is
      // never added in double arithmetic.
      if (x.IsDecimal() || y.IsDecimal()) {
        return ValueConverter2.ToDecimal(x) + ValueConverter2.ToDecimal(y);
      }
      return ValueConverter2.ToNumber(x) + ValueConverter2.ToNumber(y);
    }

    public static FormulaValue Subtract(FormulaValue left, FormulaValue right) {
      FormulaValue x = ValueConverter2.ToPrimitive(left, ConversionHint.None);
      FormulaValue y = ValueConverter2.ToPrimitive(right, ConversionHint.None);

      if (x.IsDecimal() || y.IsDecimal()) {
        return ValueConverter2.ToDecimal(x) - ValueConverter2.ToDecimal(y);
      }
      return ValueConverter2.ToNumber(x) - ValueConverter2.ToNumber(y);
    }

    public static FormulaValue Multiply(FormulaValue left, FormulaValue right) {
      // The Undefined sentinel propagates: any operand equal to it yields it without conversion.
      if (left == Defaults2.Undefined || right == Defaults2.Undefined) {
        return Defaults2.Undefined;
      }

      FormulaValue x = ValueConverter2.ToPrimitive(left, ConversionHint.None);
      FormulaValue y = ValueConverter2.ToPrimitive(right, ConversionHint.None);

      if (x.IsDecimal() || y.IsDecimal()) {
        return ValueConverter2.ToDecimal(x) * ValueConverter2.ToDecimal(y);
      }
      return ValueConverter2.ToNumber(x) * ValueConverter2.ToNumber(y);
    }

    public static FormulaValue Divide(FormulaValue left, FormulaValue right) {
      if (left == Defaults2.Undefined || right == Defaults2.Undefined) {
        return Defaults2.Undefined;
      }

      FormulaValue x = ValueConverter2.ToPrimitive(left, ConversionHint.None);
      FormulaValue y = ValueConverter2.ToPrimitive(right, ConversionHint.None);

      // Only the double path below handles a zero divisor; a decimal divisor of zero makes decimal
      // division throw DivideByZeroException.
      if (x.IsDecimal() || y.IsDecimal()) {
        return ValueConverter2.ToDecimal(x) / ValueConverter2.ToDecimal(y);
      }

      // The branches below settle the IEEE special cases in order before falling through to plain
      // division.
      double dividend = ValueConverter2.ToNumber(x);
      double divisor = ValueConverter2.ToNumber(y);

      if (double.IsNaN(divisor) || double.IsNaN(dividend)) {
        return double.NaN;
      }

      // Infinity divided by infinity, of either sign, is NaN.
      if (double.IsInfinity(dividend) && double.IsInfinity(divisor)) {
        return double.NaN;
      }

      // divisor.Equals(0d) holds for both +0 and -0, so the sign is read separately. For example,
      // +∞ / -0 gives -∞, while +∞ / +0 keeps +∞.
      if (double.IsInfinity(dividend) && divisor.Equals(0d)) {
        if (TickerSelection.IsNegativeZero(divisor)) {
          return -dividend;
        }
        return dividend;
      }

      // Checked before the general zero-divisor branch, which would otherwise turn 0 / 0 into an
      // infinity.
      if (dividend.Equals(0d) && divisor.Equals(0d)) {
        return double.NaN;
      }

      // The result's sign combines the signs of the dividend and the zero: 5 / -0 gives -∞, -5 /
      // +0 gives -∞, and -5 / -0 gives +∞.
      if (divisor.Equals(0d)) {
        if (TickerSelection.IsNegativeZero(divisor)) {
          return dividend > 0d ? double.NegativeInfinity : double.PositiveInfinity;
        }
        return dividend > 0d ? double.PositiveInfinity : double.NegativeInfinity;
      }

      return dividend / divisor;
    }

    public static FormulaValue Modulo(FormulaValue left, FormulaValue right) {
      if (left == Defaults2.Undefined || right == Defaults2.Undefined) {
        return Defaults2.Undefined;
      }

      FormulaValue x = ValueConverter2.ToPrimitive(left, ConversionHint.None);
      FormulaValue y = ValueConverter2.ToPrimitive(right, ConversionHint.None);

      if (x.IsDecimal() || y.IsDecimal()) {
        return ValueConverter2.ToDecimal(x) % ValueConverter2.ToDecimal(y);
      }
      // Double % keeps the sign of the dividend, so -7 % 3 gives -1, and any value % 0 gives NaN;
      // decimal % 0 throws instead.
      return ValueConverter2.ToNumber(x) % ValueConverter2.ToNumber(y);
    }

    /// <summary>
    /// Same kinds go straight to StrictEquals. Otherwise one side is coerced and the call recurses,
    /// each step moving toward a shared kind. For example, Boolean against String becomes Number
    /// against String, then Number against Number, and ends in StrictEquals.
    /// </summary>
    public static bool LooseEquals(FormulaValue left, FormulaValue right) {
      DataKind leftKind = left.GetKind();
      DataKind rightKind = right.GetKind();

      if (leftKind == rightKind) {
        return StrictEquals(left, right);
      }

      // The Null and Undefined singletons are loosely equal to each other in either order; paired
      // with any other kind they end up false through the later rules.
      if (left == Defaults3.Null && right == Defaults2.Undefined) {
        return true;
      }

      if (left == Defaults2.Undefined && right == Defaults3.Null) {
        return true;
      }

      // Number against Decimal is compared in decimal, not double, after both sides are converted.
      if (leftKind == DataKind.Number && rightKind == DataKind.Decimal || leftKind == DataKind.Decimal && rightKind == DataKind.Number) {
        return LooseEquals(ValueConverter2.ToDecimal(left), ValueConverter2.ToDecimal(right));
      }

      if (leftKind == DataKind.Number && rightKind == DataKind.String) {
        return LooseEquals(left, ValueConverter2.ToNumber(right));
      }

      if (leftKind == DataKind.Decimal && rightKind == DataKind.String) {
        return LooseEquals(left, ValueConverter2.ToDecimal(right));
      }

      if (leftKind == DataKind.String && rightKind == DataKind.Number) {
        return LooseEquals(ValueConverter2.ToNumber(left), right);
      }

      if (leftKind == DataKind.String && rightKind == DataKind.Decimal) {
        return LooseEquals(ValueConverter2.ToDecimal(left), right);
      }

      // A Boolean on either side is compared as a number, whatever the other kind is.
      if (leftKind == DataKind.Boolean) {
        return LooseEquals(ValueConverter2.ToNumber(left), right);
      }

      if (rightKind == DataKind.Boolean) {
        return LooseEquals(left, ValueConverter2.ToNumber(right));
      }

      // Objects are reduced to primitives only against String, Number or Decimal; an object
      // against Null, Undefined or another object of a different kind reaches the final false.
      if (rightKind == DataKind.Object && (leftKind == DataKind.String || leftKind == DataKind.Number || leftKind == DataKind.Decimal)) {
        return LooseEquals(left, ValueConverter2.ToPrimitive(right, ConversionHint.None));
      }

      if (leftKind == DataKind.Object && (rightKind == DataKind.String || rightKind == DataKind.Number || rightKind == DataKind.Decimal)) {
        return LooseEquals(ValueConverter2.ToPrimitive(left, ConversionHint.None), right);
      }

      return false;
    }

    /// <summary>
    /// Values of different kinds are never equal. NaN is unequal to everything, including itself,
    /// and object providers compare by their GetContext results.
    /// </summary>
    public static bool StrictEquals(FormulaValue left, FormulaValue right) {
      DataKind leftKind = left.GetKind();
      DataKind rightKind = right.GetKind();

      if (leftKind != rightKind) {
        return false;
      }

      // These kinds carry no payload, so matching kind alone means equal.
      if (leftKind == DataKind.Undefined || leftKind == DataKind.Null || leftKind == DataKind.None) {
        return true;
      }

      if (leftKind == DataKind.Decimal) {
        return left.AsDecimal().Equals(right.AsDecimal());
      }

      if (leftKind == DataKind.Number) {
        double x = left.AsNumber();
        double y = right.AsNumber();
        if (double.IsNaN(x) || double.IsNaN(y)) {
          return false;
        }
        return x.Equals(y);
      }

      if (leftKind == DataKind.String) {
        return left.AsString() == right.AsString();
      }

      if (leftKind == DataKind.Boolean) {
        return left.AsBoolean() == right.AsBoolean();
      }

      if (left.Is<IObjectProvider>()) {
        IObjectProvider leftProvider = left.As<IObjectProvider>();
        IObjectProvider rightProvider = right.As<IObjectProvider>();
        return object.Equals(leftProvider.GetContext(), rightProvider.GetContext());
      }

      // Any remaining kind falls back to FormulaValue's == operator.
      return left == right;
    }

    /// <summary>
    /// Kinds come from GetPrimitiveKind, and the right side is converted to the left's kind before
    /// comparing. Unlike StrictEquals, NaN is identical to NaN.
    /// </summary>
    public static bool Identical(FormulaValue left, FormulaValue right) {
      DataKind leftKind = ValueConverter2.GetPrimitiveKind(left);
      DataKind rightKind = ValueConverter2.GetPrimitiveKind(right);

      if (leftKind != rightKind) {
        return false;
      }

      if (leftKind == DataKind.None) {
        return true;
      }

      if (leftKind == DataKind.Number) {
        double x = left.AsNumber();
        double y = ValueConverter2.ToNumber(right);
        if (double.IsNaN(x) && double.IsNaN(y)) {
          return true;
        }
        // x.Equals(y) is true for 0 and -0, so for zeros the sign check decides: +0 is not
        // identical to -0, but 3 is identical to 3.
        return x.Equals(y) && (!x.Equals(0d) || TickerSelection.IsNegativeZero(x) == TickerSelection.IsNegativeZero(y));
      }

      if (leftKind == DataKind.Decimal) {
        return left.AsDecimal().Equals(ValueConverter2.ToDecimal(right));
      }

      if (leftKind == DataKind.String) {
        return left.AsString() == ValueConverter2.ToStringValue(right);
      }

      if (leftKind == DataKind.Boolean) {
        return ValueConverter2.ToPrimitive(left, ConversionHint.None) == ValueConverter2.ToPrimitive(right, ConversionHint.None);
      }

      return left == right;
    }

    /// <summary>
    /// leftFirst only sets the order of the two ToPrimitive calls, so their conversions run in
    /// source order. The result is true, false or Undefined.
    /// </summary>
    public static FormulaValue LessThan(FormulaValue left, FormulaValue right, bool leftFirst) {
      FormulaValue x, y;
      if (leftFirst) {
        x = ValueConverter2.ToPrimitive(left, ConversionHint.Number);
        y = ValueConverter2.ToPrimitive(right, ConversionHint.Number);
      } else {
        y = ValueConverter2.ToPrimitive(right, ConversionHint.Number);
        x = ValueConverter2.ToPrimitive(left, ConversionHint.Number);
      }

      DataKind xKind = x.GetKind();
      DataKind yKind = y.GetKind();

      // Numeric comparison runs unless both primitives are strings; a single string side is
      // converted to a number below.
      if (xKind != DataKind.String || yKind != DataKind.String) {
        if (x.IsDecimal() || y.IsDecimal()) {
          decimal dx = ValueConverter2.ToDecimal(x);
          decimal dy = ValueConverter2.ToDecimal(y);
          return !dx.Equals(dy) && dx < dy;
        }

        double nx = ValueConverter2.ToNumber(x);
        double ny = ValueConverter2.ToNumber(y);

        if (double.IsNaN(nx) || double.IsNaN(ny)) {
          // A NaN operand gives Undefined instead of false, so callers can tell an undefined
          // comparison from a false one.
          return Defaults2.Undefined;
        }
        // Equal values, including +0 against -0, are not less. The infinities are then settled
        // before the plain comparison: +∞ on the left is never less, +∞ on the right always is,
        // and so on.
        if (nx.Equals(ny)) {
          return false;
        }
        if (double.IsPositiveInfinity(nx)) {
          return false;
        }
        if (double.IsPositiveInfinity(ny)) {
          return true;
        }
        if (double.IsNegativeInfinity(ny)) {
          return false;
        }
        if (double.IsNegativeInfinity(nx)) {
          return true;
        }
        return nx < ny;
      }

      // Both sides are strings here and compare by ordinal UTF-16 code units, so "B" is less than
      // "a".
      return string.CompareOrdinal(ValueConverter2.ToStringValue(left), ValueConverter2.ToStringValue(right)) < 0;
    }
  }
