/*
 * Lays a float and a uint over the same four bytes, so a static flag can compare one float's raw
 * bits with a fixed value.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Explicit)]
internal struct FloatLayoutCheck
{
    [FieldOffset(0)] private float _Float;
    [FieldOffset(0)] private uint _UInt;

    public static bool IsLayoutValid = new FloatLayoutCheck { _Float = 8.167903E+07f }._UInt == 1285278295u;
}
