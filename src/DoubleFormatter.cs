using System;

internal sealed class DoubleFormatter {
    /// <summary>
    /// Lowers the last generated digit while doing so brings the digits closer to w without leaving
    /// the unsafe interval. It returns false when the candidate is ambiguous, meaning it is as
    /// close as its neighbour in either direction. The final check keeps a margin of 2 units below
    /// and 4 units above, because the scaled boundaries are only accurate to within a few units.
    /// </summary>
    private static Boolean TryRoundDown(NumberBuffer buffer, Int64 distanceToHigh, Int64 unsafeInterval, Int64 rest, Int64 tenKappa, Int64 unit) {
        Int64 compare0 = distanceToHigh - unit;
        Int64 compare1 = distanceToHigh + unit;

        while (rest < compare0
            && (unsafeInterval - rest >= tenKappa)
            && (   rest + tenKappa < compare0
                || compare0 - rest >= rest + tenKappa - compare0))
        {
            buffer.DecrementLast();
            rest += tenKappa;
        }

        if (rest < compare1 && unsafeInterval - rest >= tenKappa)
            if (rest + tenKappa < compare1 || compare1 - rest > rest + tenKappa - compare1)
                return false;

        return 2 * unit <= rest && rest <= unsafeInterval - 4 * unit;
    }

    /// <summary>
    /// The length is the number of bits available to the integral part. The search starts at the
    /// largest power of ten that fits in that many bits and falls through to smaller powers until
    /// one is not greater than the value. For example, 2^30 is at least 1e9, which is why 30..32
    /// start at 1e9.
    /// </summary>
    private static Int64 GetBiggestPowerOfTen(Int32 value, Int32 length)
    {
        Int32 modul, exp;

        switch (length)
        {
            case  30: case 31: case 32: if (1000000000 <= value) { modul = 1000000000; exp = 9; break; }
            goto case 27;
            case  27: case 28: case 29: if (100000000 <= value)  { modul = 100000000;  exp = 8; break; }
            goto case 24;
            case  24: case 25: case 26: if (10000000 <= value)   { modul = 10000000;   exp = 7; break; }
            goto case 20;
            case  20: case 21: case 22: case 23: if (1000000 <= value)   { modul = 1000000;    exp = 6; break; }
            goto case 17;
            case  17: case 18: case 19: if (100000 <= value)     { modul = 100000;     exp = 5; break; }
            goto case 14;
            case  14: case 15: case 16: if (10000 <= value)      { modul = 10000;      exp = 4; break; }
            goto case 10;
            case  10: case 11: case 12: case 13: if (1000 <= value)     { modul = 1000;       exp = 3; break; }
            goto case 7;
            case  7: case 8: case 9: if (100 <= value)       { modul = 100;        exp = 2; break; }
            goto case 4;
            case  4: case 5: case 6: if (10 <= value)        { modul = 10;         exp = 1; break; }
            goto case 1;
            case  1: case 2: case 3: if (1 <= value)         { modul = 1;          exp = 0; break; }
            goto case 0;
            case  0: modul = 0;            exp = -1;            break;

            default: modul = 0;            exp = 0;             break;
        }

        // Packs the power of ten into the high 32 bits and its exponent into the low 32 bits. For
        // value 4567 and length 13 the result is (1000 << 32) | 3. An exponent of -1 is masked to
        // 0xFFFFFFFF, so the caller's "+ 1" yields a kappa of 0.
        return ((Int64) modul << 32) | 4294967295L & exp;
    }

    private static Boolean GenerateDigits(DoubleFloat low, DoubleFloat w, DoubleFloat high, NumberBuffer buffer, Int32 decimalExponent)
    {
        Int64 unit = 1;
        // The boundaries are widened by one unit on each side to cover the rounding error left by
        // the scaled multiplications. Any digits inside the narrower interval then stay valid.
        DoubleFloat tooLow  = new DoubleFloat(low.GetMantissa() - unit, low.GetExponent());
        DoubleFloat tooHigh = new DoubleFloat(high.GetMantissa() + unit, high.GetExponent());
        DoubleFloat unsafeInterval = DoubleFloat.Subtract(tooHigh, tooLow);

        // one represents 1.0 at w's exponent. Shifting right by -exponent takes the integral bits,
        // and masking with one - 1 keeps the fraction bits.
        DoubleFloat one = new DoubleFloat(1L << -w.GetExponent(), w.GetExponent());
        Int32 integrals = (Int32) (BitMath.UnsignedShiftRight(tooHigh.GetMantissa(), -one.GetExponent()) & 4294967295L);
        Int64 fractionals = tooHigh.GetMantissa() & (one.GetMantissa() - 1);

        Int64 entry   = GetBiggestPowerOfTen(integrals, 64 + one.GetExponent());
        Int32 divisor = (Int32) (BitMath.UnsignedShiftRight(entry, 32) & 4294967295L);
        // kappa is the number of decimal digits in integrals. It counts down once for each emitted
        // digit, giving where the decimal point falls.
        Int32 kappa   = (Int32) (entry & 4294967295L) + 1;

        while (kappa > 0)
        {
            Int32 digit = integrals / divisor;
            buffer.AppendChar((Char) ('0' + digit));
            integrals %= divisor;

            kappa -= 1;

            Int64 rest = ((Int64) integrals << -one.GetExponent()) + fractionals;

            // Once the remainder is below the unsafe interval, the digits emitted so far already
            // identify the value. Generation stops here and only the last digit may still be
            // adjusted.
            if (rest < unsafeInterval.GetMantissa())
            {
                buffer.PointPosition = buffer.Length - decimalExponent + kappa;

                return TryRoundDown(buffer, DoubleFloat.Subtract(tooHigh, w).GetMantissa(), unsafeInterval.GetMantissa(), rest, (Int64) divisor << -one.GetExponent(), unit);
            }

            divisor /= 10;
        }

        do
        {
            // Multiplying by 5 while one is halved amounts to multiplying the fraction by 10. unit
            // and the interval are scaled the same way, so the error bound stays in the same
            // units.
            fractionals *= 5;
            unit        *= 5;
            unsafeInterval.SetMantissa(unsafeInterval.GetMantissa() * 5);
            unsafeInterval.SetExponent(unsafeInterval.GetExponent() + 1);

            one.SetMantissa(BitMath.UnsignedShiftRight(one.GetMantissa(), 1));
            one.SetExponent(one.GetExponent() + 1);

            Int32 digit = (Int32) (BitMath.UnsignedShiftRight(fractionals, -one.GetExponent()) & 4294967295L);
            buffer.AppendChar((Char) ('0' + digit));

            fractionals &= one.GetMantissa() - 1;

            kappa -= 1;
        }
        while (fractionals >= unsafeInterval.GetMantissa());

        buffer.PointPosition = buffer.Length - decimalExponent + kappa;

        return TryRoundDown(buffer, DoubleFloat.Subtract(tooHigh, w).GetMantissa() * unit, unsafeInterval.GetMantissa(), fractionals, one.GetMantissa(), unit);
    }

    private static Boolean FormatPositive(Double value, NumberBuffer buffer)
    {
        Int64 bits          = System.BitConverter.DoubleToInt64Bits(value);
        DoubleFloat w       = DoubleBits.FromBits(bits);
        DoubleFloat lower   = new DoubleFloat();
        DoubleFloat upper   = new DoubleFloat();
        DoubleBits.GetBoundaries(bits, lower, upper);
        DoubleFloat scale   = new DoubleFloat();
        // Picks a cached power of ten so that the scaled exponent lands in [-60, -32]. That keeps
        // integrals within 32 bits. The returned count is the decimal exponent that the point
        // position is corrected by.
        Int32 length        = DecimalScaleTable.WriteDoubleParts(w.GetExponent() + 64, -60, -32, scale);
        DoubleFloat scaledW = DoubleFloat.Multiply(w, scale);
        DoubleFloat low     = DoubleFloat.Multiply(lower, scale);
        DoubleFloat high    = DoubleFloat.Multiply(upper, scale);
        Boolean result      = GenerateDigits(low, scaledW, high, buffer, length);
        return result;
    }
    public static Boolean FormatShortest(Double value, NumberBuffer buffer)
    {
        return FormatPositive(value, buffer);
    }
    public static String ToShortestString(Double value)
    {
        NumberBuffer buffer = new NumberBuffer();
        // Returns null when digit generation cannot settle on a shortest form.
        if (!WriteShortest(value, buffer)) return null;

        return buffer.ToFormattedString();
    }
    public static Boolean WriteShortest(Double value, NumberBuffer buffer)
    {
        buffer.Reset();

        // Only the sign is written here. The digit generation below works on the absolute value.
        if (value < 0)
        {
            buffer.AppendChar('-');
            value = -value;
        }

        return FormatShortest(value, buffer);
    }
}

internal sealed partial class DoubleConstantsProvider : ArgumentFunction, IExpressionFactory {
    private NumberObject node;

    private DoubleConstantsProvider(FormulaEngine engine) : base(engine, null, null, false) {
    }

    public static DoubleConstantsProvider Create(FormulaEngine engine) {
        DoubleConstantsProvider provider = new DoubleConstantsProvider(engine);
        provider.SetExtensible(true);
        provider.SetPrototype(engine.GetFunctionObject().GetPrototypeObject());
        provider.SetNode(NumberObject.Create(engine, provider));
        provider.DefineProperty(StringResolver.GetString(-997473114), 1d, false, false, false);
        provider.DefineProperty(StringResolver.GetString(-997472913), provider.GetNode(), false, false, false);
        return provider;
    }

    public void AddDoubleConstants() {
        DefineProperty(StringResolver.GetString(-997469639), Double.MaxValue, false, false, false);
        DefineProperty(StringResolver.GetString(-997469655), Double.Epsilon, false, false, false);
        DefineProperty(StringResolver.GetString(-997470145), Double.NaN, false, false, false);
        DefineProperty(StringResolver.GetString(-997467611), Double.NegativeInfinity, false, false, false);
        DefineProperty(StringResolver.GetString(-997467635), Double.PositiveInfinity, false, false, false);
    }

    /// <summary>
    /// Called with no arguments, this yields 0 rather than NaN.
    /// </summary>
    public override FormulaValue Invoke(FormulaValue thisValue, FormulaValue[] arguments) {
        if (arguments.Length == 0)
            return 0d;

        return ValueConverter2.ToNumber(ArrayExtensions.GetAt(arguments, 0));
    }

    /// <summary>
    /// Uses the same argument rule as Invoke, but wraps the number in a new object whose prototype
    /// is the node.
    /// </summary>
    public ScriptObject Resolve(FormulaValue[] arguments) {
        Double number = arguments.Length == 0
            ? 0d
            : ValueConverter2.ToNumber(ArrayExtensions.GetAt(arguments, 0));

        return CreateFromNumber(number);
    }

    public NumberObject GetNode() => node;

    private void SetNode(NumberObject value) => node = value;

    public TickerSelection CreateFromNumber(Double number) {
        TickerSelection selection = new TickerSelection(GetEngine());
        selection.SetPrototype(GetNode());
        selection.SetTicker(number);
        selection.SetExtensible(true);
        return selection;
    }
}
