/*
 * Gives the sign of a boxed number as -1, 0 or 1. It tests the runtime type against each built-in
 * numeric type in turn and unboxes to exactly that type before comparing.
 */
using System;

public sealed class SignHelper {
   public static int GetNumericSign(object f) {
      if (f is sbyte)
         return Math.Sign((sbyte)f);

      // Unsigned types have no negative values, so only 1 or 0 comes back here; the same holds for
      // ushort, uint and ulong below.
      if (f is byte) {
         if ((byte)f > 0)//  if f > 0
            return 1;
         return 0; // if f = 0
      }

      if (f is short)
         return Math.Sign((short)f);

      if (f is ushort) {
         if ((ushort)f > 0)//  if f > 0
            return 1;
         return 0; // if f = 0
      }

      if (f is int)
         return Math.Sign((int)f);

      if (f is uint)
         if ((uint)f > 0)//  if f > 0
            return 1;
         else
            return 0; // if f = 0

      if (f is long)
         return Math.Sign((long)f);

      if (f is ulong)
         if ((ulong)f > 0)//  if f > 0
            return 1;
         else
            return 0; // if f = 0

      if (f is float)
         return Math.Sign((float)f);

      if (f is double)
         return Math.Sign((double)f);

      if (f is decimal)
         return Math.Sign((decimal)f);

      // A null argument fails every is test and lands here, as does any non-numeric type such as
      // char or string.
      throw new Exception("Not possible to get a Sign of unknown Type!");
   }
}
