using System;
using System.Security.Cryptography;

internal sealed class SecureRandom
{
	/// <summary>
	/// A negative length throws. A length of zero returns an empty array.
	/// </summary>
	public static byte[] CreateRandomBytes(int length)
	{
		byte[] array = new byte[length];
		RNGCryptoServiceProvider rNGCryptoServiceProvider = new RNGCryptoServiceProvider();
		try
		{
			rNGCryptoServiceProvider.GetBytes(array);
		}
		finally
		{
			((IDisposable)rNGCryptoServiceProvider).Dispose();
		}
		return array;
	}
}
