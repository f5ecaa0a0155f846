using System;

namespace GalriVia
{
	/// <summary>
	/// Guid全球唯一标识类
	/// </summary>
	public class GuidBLL
	{
		/// <summary>
		/// 获取纯字母Guid
		/// </summary>
		public static string GetGuidLetters()
		{
			// "N" format gives 32 hex digits with no hyphens, so the result holds 0-9 and a-f, not
			// only letters.
			return Guid.NewGuid().ToString("N");
		}

		/// <summary>
		/// 获取Guid前缀
		/// </summary>
		public static string GetGuidPrefix()
		{
			return Guid.NewGuid().ToString().Substring(0, 8);
		}

		/// <summary>
		/// 获取Guid后缀
		/// </summary>
		public static string GetGuidSuffix()
		{
			var id = Guid.NewGuid().ToString();
			// The last 12 characters are the final hyphen-free group of the "D" format.
			return id.Substring(id.Length - 12, 12);
		}

		/// <summary>
		/// 获取Guid前缀和后缀
		/// </summary>
		public static string GetGuidPresuffix()
		{
			var id = Guid.NewGuid().ToString();
			// Joins the first and last groups into a 20-character string with no hyphen between
			// them.
			return id.Substring(0, 8) + id.Substring(id.Length - 12, 12);
		}
	}
}
