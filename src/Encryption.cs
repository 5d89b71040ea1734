using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Keeps preference values unreadable at rest: AES with a random IV per value, signed with an
/// HMAC so that text this class did not make is recognised and decrypts to an empty string.
/// </summary>
public class Encryption
{
	const int IVLength = 16;
	const int HashLength = 32;

	static readonly byte[] mKey = Convert.FromBase64String("0tfYvMi0ax0Xo8IS+1A21CSvlUYYocascULzV44IVsE=");
	static readonly byte[] mHashKey = Convert.FromBase64String("dzszmlFEYnv9QQHF0B7nh/ROT5YS3XGCY/3SRgNMjX8=");

	/// <summary>
	/// Returns Base64 of IV + cipher text + HMAC; the same text encrypts differently each time.
	/// </summary>
	public static string EncryptStringToString(string plainText)
	{
		byte[] plainBytes = Encoding.UTF8.GetBytes(plainText);

		using (Aes aes = Aes.Create())
		{
			aes.Key = mKey;
			aes.GenerateIV();

			byte[] cipherBytes;
			using (ICryptoTransform encryptor = aes.CreateEncryptor())
			{
				cipherBytes = encryptor.TransformFinalBlock(plainBytes, 0, plainBytes.Length);
			}

			byte[] result = new byte[IVLength + cipherBytes.Length + HashLength];
			Buffer.BlockCopy(aes.IV, 0, result, 0, IVLength);
			Buffer.BlockCopy(cipherBytes, 0, result, IVLength, cipherBytes.Length);

			byte[] hash = ComputeHash(result, IVLength + cipherBytes.Length);
			Buffer.BlockCopy(hash, 0, result, IVLength + cipherBytes.Length, HashLength);

			return Convert.ToBase64String(result);
		}
	}

	/// <summary>
	/// Never throws: null, plain text, damaged or foreign values all give string.Empty.
	/// </summary>
	public static string DecryptStringToString(string cipherText)
	{
		try
		{
			byte[] data = Convert.FromBase64String(cipherText);
			int cipherLength = data.Length - IVLength - HashLength;
			if (cipherLength <= 0)
			{
				return string.Empty;
			}

			byte[] hash = ComputeHash(data, IVLength + cipherLength);
			for (int i = 0; i < HashLength; i++)
			{
				if (hash[i] != data[IVLength + cipherLength + i])
				{
					return string.Empty;
				}
			}

			byte[] iv = new byte[IVLength];
			Buffer.BlockCopy(data, 0, iv, 0, IVLength);

			using (Aes aes = Aes.Create())
			{
				aes.Key = mKey;
				aes.IV = iv;
				using (ICryptoTransform decryptor = aes.CreateDecryptor())
				{
					byte[] plainBytes = decryptor.TransformFinalBlock(data, IVLength, cipherLength);
					return Encoding.UTF8.GetString(plainBytes);
				}
			}
		}
		catch
		{
			return string.Empty;
		}
	}

	static byte[] ComputeHash(byte[] data, int length)
	{
		using (HMACSHA256 hmac = new HMACSHA256(mHashKey))
		{
			return hmac.ComputeHash(data, 0, length);
		}
	}
}
