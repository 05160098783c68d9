/*
 * Looks up one entry of a fixed table from an exponent estimate and writes that entry's mantissa
 * and binary exponent into a DoubleFloat, returning the entry's decimal exponent. The table holds
 * 82 entries whose decimal exponents run from -308 to 340 in steps of 8. Because of that spacing,
 * the lookup turns an estimate straight into an index with integer arithmetic instead of
 * searching.
 */
using System;

internal sealed class DecimalScaleTable
{
    /// <summary>
    /// Entries must stay in ascending decimal-exponent order with a step of 8, because
    /// WriteDoubleParts computes the index from that spacing; every mantissa is at least 2^63, so
    /// each fits only in an unsigned 64-bit literal.
    /// </summary>
    private static readonly ScaleEntry[] scaleEntries = new ScaleEntry[]
    {
        new ScaleEntry(16580792590934885855ul, -1087, -308),
        new ScaleEntry(12353653155963782858ul, -1060, -300),
        new ScaleEntry(18408377700990114895ul, -1034, -292),
        new ScaleEntry(13715310171984221708ul, -1007, -284),
        new ScaleEntry(10218702384817765436ul, -980, -276),
        new ScaleEntry(15227053142812498563ul, -954, -268),
        new ScaleEntry(11345038669416679861ul, -927, -260),
        new ScaleEntry(16905424996341287883ul, -901, -252),
        new ScaleEntry(12595523146049147757ul, -874, -244),
        new ScaleEntry(9384396036005875287ul, -847, -236),
        new ScaleEntry(13983839803942852151ul, -821, -228),
        new ScaleEntry(10418772551374772303ul, -794, -220),
        new ScaleEntry(15525180923007089351ul, -768, -212),
        new ScaleEntry(11567161174868858868ul, -741, -204),
        new ScaleEntry(17236413322193710309ul, -715, -196),
        new ScaleEntry(12842128665889583758ul, -688, -188),
        new ScaleEntry(9568131466127621947ul, -661, -180),
        new ScaleEntry(14257626930069360058ul, -635, -172),
        new ScaleEntry(10622759856335341974ul, -608, -164),
        new ScaleEntry(15829145694278690180ul, -582, -156),
        new ScaleEntry(11793632577567316726ul, -555, -148),
        new ScaleEntry(17573882009934360870ul, -529, -140),
        new ScaleEntry(13093562431584567480ul, -502, -132),
        new ScaleEntry(9755464219737475723ul, -475, -124),
        new ScaleEntry(14536774485912137811ul, -449, -116),
        new ScaleEntry(10830740992659433045ul, -422, -108),
        new ScaleEntry(16139061738043178685ul, -396, -100),
        new ScaleEntry(12024538023802026127ul, -369, -92),
        new ScaleEntry(17917957937422433684ul, -343, -84),
        new ScaleEntry(13349918974505688015ul, -316, -76),
        new ScaleEntry(9946464728195732843ul, -289, -68),
        new ScaleEntry(14821387422376473014ul, -263, -60),
        new ScaleEntry(11042794154864902060ul, -236, -52),
        new ScaleEntry(16455045573212060422ul, -210, -44),
        new ScaleEntry(12259964326927110867ul, -183, -36),
        new ScaleEntry(18268770466636286478ul, -157, -28),
        new ScaleEntry(13611294676837538539ul, -130, -20),
        new ScaleEntry(10141204801825835212ul, -103, -12),
        new ScaleEntry(15111572745182864684ul, -77, -4),
        new ScaleEntry(11258999068426240000ul, -50, 4),
        new ScaleEntry(16777216000000000000ul, -24, 12),
        new ScaleEntry(12500000000000000000ul, 3, 20),
        new ScaleEntry(9313225746154785156ul, 30, 28),
        new ScaleEntry(13877787807814456755ul, 56, 36),
        new ScaleEntry(10339757656912845936ul, 83, 44),
        new ScaleEntry(15407439555097886824ul, 109, 52),
        new ScaleEntry(11479437019748901445ul, 136, 60),
        new ScaleEntry(17105694144590052135ul, 162, 68),
        new ScaleEntry(12744735289059618216ul, 189, 76),
        new ScaleEntry(9495567745759798747ul, 216, 84),
        new ScaleEntry(14149498560666738074ul, 242, 92),
        new ScaleEntry(10542197943230523224ul, 269, 100),
        new ScaleEntry(15709099088952724970ul, 295, 108),
        new ScaleEntry(11704190886730495818ul, 322, 116),
        new ScaleEntry(17440603504673385349ul, 348, 124),
        new ScaleEntry(12994262207056124023ul, 375, 132),
        new ScaleEntry(9681479787123295682ul, 402, 140),
        new ScaleEntry(14426529090290212157ul, 428, 148),
        new ScaleEntry(10748601772107342003ul, 455, 156),
        new ScaleEntry(16016664761464807395ul, 481, 164),
        new ScaleEntry(11933345169920330789ul, 508, 172),
        new ScaleEntry(17782069995880619868ul, 534, 180),
        new ScaleEntry(13248674568444952270ul, 561, 188),
        new ScaleEntry(9871031767461413346ul, 588, 196),
        new ScaleEntry(14708983551653345445ul, 614, 204),
        new ScaleEntry(10959046745042015199ul, 641, 212),
        new ScaleEntry(16330252207878254650ul, 667, 220),
        new ScaleEntry(12166986024289022870ul, 694, 228),
        new ScaleEntry(18130221999122236476ul, 720, 236),
        new ScaleEntry(13508068024458167312ul, 747, 244),
        new ScaleEntry(10064294952495520794ul, 774, 252),
        new ScaleEntry(14996968138956309548ul, 800, 260),
        new ScaleEntry(11173611982879273257ul, 827, 268),
        new ScaleEntry(16649979327439178909ul, 853, 276),
        new ScaleEntry(12405201291620119593ul, 880, 284),
        new ScaleEntry(9242595204427927429ul, 907, 292),
        new ScaleEntry(13772540099066387757ul, 933, 300),
        new ScaleEntry(10261342003245940623ul, 960, 308),
        new ScaleEntry(15290591125556738113ul, 986, 316),
        new ScaleEntry(11392378155556871081ul, 1013, 324),
        new ScaleEntry(16975966327722178521ul, 1039, 332),
        new ScaleEntry(12648080533535911531ul, 1066, 340)
    };

    internal static int WriteDoubleParts(int offset, int minExponent, int maxExponent, DoubleFloat power)
    {
        // Worked example: minExponent -60 and offset 0 give (-60 + 63) × 0.30102999566398114 ≈
        // 0.903, which rounds up to 1.
        double decimalExponentEstimate = Math.Ceiling((minExponent - offset + 64 - 1) * 0.30102999566398114);
        // Continuing the example, (308 + 1 - 1) / 8 + 1 = 39, the entry with decimal exponent 4.
        // For any estimate from -307 upward this picks the entry with the smallest decimal
        // exponent not below the estimate (an estimate of 4 also gives 39, 5 gives 40); an
        // estimate above 340 lands past the end and throws IndexOutOfRangeException.
        int index = (308 + (int)decimalExponentEstimate - 1) / 8 + 1;
        ScaleEntry entry = scaleEntries[index];
        // power receives the mantissa and binary exponent, and the decimal exponent of the same
        // entry is returned, so the three values always come from one row.
        power.SetMantissa(entry.mantissa);
        power.SetExponent(entry.binaryExponent);
        return entry.decimalExponent;
    }

    private sealed class ScaleEntry
    {
        internal readonly long mantissa;
        internal readonly short binaryExponent;
        internal readonly short decimalExponent;

        internal ScaleEntry(ulong mantissa, short binaryExponent, short decimalExponent)
        {
            // In the default unchecked context the cast keeps all 64 bits, so every table value is
            // stored as a negative long with its bit pattern unchanged.
            this.mantissa = (long)mantissa;
            this.binaryExponent = binaryExponent;
            this.decimalExponent = decimalExponent;
        }
    }
}
