/// <summary>
/// Mixes hash codes from the seed 17·31, multiplying by 31 before each addition; Combine(1, 2) =
/// 528·31 + 2 = 16370.
/// </summary>
public static class HashCombiner
{
	public static int Combine(int first, int second)
	{
		return (527 + first) * 31 + second;
	}

	public static int Combine(int first, int second, int third)
	{
		return ((527 + first) * 31 + second) * 31 + third;
	}
}
