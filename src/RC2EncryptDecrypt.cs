using System;
using System.Security.Cryptography;
using System.Text;

namespace JALVIBEXCoreLib
{
	// RC2 in CBC mode with PKCS7 padding; the key is the MD5 of the key string, the IV is zero.
	public class RC2EncryptDecrypt
	{
		private byte[] m_Key;
		private byte[] m_IV = new byte[8];

		public RC2EncryptDecrypt(string a_Key)
		{
			using (MD5 md5 = MD5.Create())
			{
				m_Key = md5.ComputeHash(Encoding.UTF8.GetBytes(a_Key));
			}
		}

		private RC2 CreateAlgorithm()
		{
			RC2 rc2 = RC2.Create();
			rc2.EffectiveKeySize = 128;
			rc2.Key = m_Key;
			rc2.IV = m_IV;
			rc2.Mode = CipherMode.CBC;
			rc2.Padding = PaddingMode.PKCS7;
			return rc2;
		}

		public byte[] encrypt(string a_Text)
		{
			byte[] plain = Encoding.UTF8.GetBytes(a_Text);
			using (RC2 rc2 = CreateAlgorithm())
			using (ICryptoTransform transform = rc2.CreateEncryptor())
			{
				return transform.TransformFinalBlock(plain, 0, plain.Length);
			}
		}

		// Never throws: empty input, a length that is not whole blocks or bad padding give an empty array.
		public byte[] decrypt(byte[] a_Data)
		{
			if (a_Data == null || a_Data.Length == 0 || a_Data.Length % 8 != 0)
			{
				return new byte[0];
			}

			try
			{
				using (RC2 rc2 = CreateAlgorithm())
				using (ICryptoTransform transform = rc2.CreateDecryptor())
				{
					return transform.TransformFinalBlock(a_Data, 0, a_Data.Length);
				}
			}
			catch (Exception)
			{
				return new byte[0];
			}
		}

		public string convertToString(byte[] a_Data)
		{
			return Encoding.UTF8.GetString(a_Data);
		}
	}
}
