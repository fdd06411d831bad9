using System;
using System.Security.Cryptography;
using System.Text;

namespace MELDADEX.RMSPOP.Common
{
	/// <summary>
	/// Encrypts the settings file's password for the current user, as Base64 text. The key is the
	/// user's data protection key, not one kept in the code.
	/// </summary>
	public class CryptoManagement
	{
		private CryptoManagement()
		{
		}

		public static string Encrypt(string text)
		{
			if (string.IsNullOrEmpty(text))
				return "";
			byte[] data = ProtectedData.Protect(Encoding.UTF8.GetBytes(text), null, DataProtectionScope.CurrentUser);
			return Convert.ToBase64String(data);
		}

		public static string Decrypt(string text)
		{
			if (string.IsNullOrEmpty(text))
				return "";
			byte[] data = ProtectedData.Unprotect(Convert.FromBase64String(text), null, DataProtectionScope.CurrentUser);
			return Encoding.UTF8.GetString(data);
		}
	}
}
