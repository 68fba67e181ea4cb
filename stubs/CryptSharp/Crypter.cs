// Stands in for CryptSharp's Crypter: only the bcrypt password check the scripts call
// (SecurityCheck, PurchaseMessageManage), handed on to BCrypt.Net-Next.
using System;

namespace CryptSharp
{
	public static class Crypter
	{
		/// <summary>
		/// True when cryptedPassword is a bcrypt hash of password. A null argument or a malformed
		/// hash gives false rather than an exception.
		/// </summary>
		public static bool CheckPassword(string password, string cryptedPassword)
		{
			if (password == null || string.IsNullOrEmpty(cryptedPassword))
			{
				return false;
			}
			try
			{
				return BCrypt.Net.BCrypt.Verify(password, cryptedPassword);
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
