/*
 * Holds the characters of a number: an optional leading '-' followed by digits, plus the point
 * position. ToFormattedString rewrites these characters in place into fixed or exponential
 * notation once, and the formatted flag makes later calls return the same text. Reset clears the
 * length and the flag so the buffer can be reused.
 */
using System;

internal sealed class NumberBuffer
{
    internal int Length;
    /// <summary>
    /// This is the count of characters before the decimal point, counted from the start of the
    /// buffer and including the sign. It can be negative or greater than Length.
    /// </summary>
    internal int PointPosition;
    private bool formatted;
    private static readonly char[] Digits = "0123456789".ToCharArray();
    private readonly char[] buffer = new char[25];

    internal void AppendChar(char value)
    {
        buffer[Length++] = value;
    }

    internal void DecrementLast()
    {
        // Only the last character's code is lowered by one; nothing borrows into earlier digits.
        buffer[Length - 1]--;
    }

    public void Reset()
    {
        Length = 0;
        formatted = false;
    }

    public override string ToString()
    {
        var digits = new string(buffer, 0, Length);
        return string.Format(StringResolver.GetString(-997467578), digits, PointPosition);
    }

    public string ToFormattedString()
    {
        if (!formatted)
        {
            int signLength = buffer[0] == '-' ? 1 : 0;
            // The exponent is the number of digits before the point. Values below -5 or above 21
            // switch to exponential form.
            int exponent = PointPosition - signLength;
            if (exponent < -5 || exponent > 21)
            {
                FormatExponential(signLength, exponent);
            }
            else
            {
                FormatFixed(signLength, exponent);
            }

            formatted = true;
        }

        return new string(buffer, 0, Length);
    }

    private void FormatFixed(int signLength, int exponent)
    {
        if (PointPosition < Length)
        {
            if (exponent > 0)
            {
                // Digits "123" with point 1 become "1.23".
                Array.Copy(buffer, PointPosition, buffer, PointPosition + 1, Length - PointPosition);
                buffer[PointPosition] = '.';
                Length++;
                return;
            }

            // Digits "5" with exponent -2 give target 4, so "0." is written, then zeros fill up to
            // the digit, giving "0.005" with Length 1+4=5.
            int target = signLength + 2 - exponent;
            Array.Copy(buffer, signLength, buffer, target, Length - signLength);
            buffer[signLength] = '0';
            buffer[signLength + 1] = '.';
            if (exponent < 0)
            {
                Fill(buffer, signLength + 2, target, '0');
            }

            Length += 2 - exponent;
            return;
        }

        if (PointPosition > Length)
        {
            // Digits "123" with point 5 are padded to "12300", with no decimal point added.
            Fill(buffer, Length, PointPosition, '0');
            Length += PointPosition - Length;
        }
    }

    private void FormatExponential(int signLength, int exponent)
    {
        if (Length - signLength > 1)
        {
            int pointIndex = signLength + 1;
            // A point goes in only after the first digit, and only when more than one digit
            // exists.
            Array.Copy(buffer, pointIndex, buffer, pointIndex + 1, Length - pointIndex);
            buffer[pointIndex] = '.';
            Length++;
        }

        buffer[Length++] = 'e';

        char exponentSign = '+';
        // The value is one less than the exponent, because the mantissa now has one digit before
        // the point. Digits "123" with exponent 25 become "1.23e+24".
        int value = exponent - 1;
        if (value < 0)
        {
            exponentSign = '-';
            value = -value;
        }

        buffer[Length++] = exponentSign;

        int position;
        // The digit count of the exponent fixes where its last digit goes; the loop then writes
        // the digits from right to left.
        if (value > 99)
        {
            position = Length + 2;
        }
        else if (value > 9)
        {
            position = Length + 1;
        }
        else
        {
            position = Length;
        }

        Length = position + 1;
        do
        {
            buffer[position--] = Digits[value % 10];
            value /= 10;
        }
        while (value != 0);
    }

    private void Fill<T>(T[] array, int start, int end, T value)
    {
        for (int i = start; i < end; i++)
        {
            array[i] = value;
        }
    }
}
