/*
 * A static constructor writes a fixed double into a field overlapping a ulong at offset zero, then
 * records whether the raw bits equal an expected constant.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Explicit)]
internal struct LayoutProbe
{
    public static bool LayoutVerified;
    [FieldOffset(0)]
    private ulong _union;
    [FieldOffset(0)]
    private double value;

    static LayoutProbe()
    {
        LayoutProbe probe;
        probe = new LayoutProbe();
        probe.value = 2.584282340946878E+43;
        LayoutProbe.LayoutVerified = probe._union == 5256416082139472972UL;
    }
}
