/*
 * Shows error messages in message boxes with Contact.qqNumber appended; the exception overload
 * stays silent unless isShowError is true, while the string overload always shows.
 */
using System;
using System.Windows.Forms;

namespace GalriVia
{
	public class Error
	{
		public static bool isShowError ;
		
		public static void ShowError(Exception exception)
		{
			if(Error.isShowError)
			{
				MessageBox.Show(Encrypt.TEXT("发生错误[3]：")+exception.Message+Encrypt.TEXT("\r\n") + exception.StackTrace+Encrypt.TEXT(" ,如需帮助，请加群") + Contact.qqNumber);
			}
		}
		
		public static void ShowError(string message)
		{
			MessageBox.Show(Encrypt.TEXT("发生错误[4]：")+message+Encrypt.TEXT(" ,如需帮助，请加群") + Contact.qqNumber);
		}
		
	}
}
