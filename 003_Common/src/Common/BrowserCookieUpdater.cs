/*
 * Exposes the Windows wininet InternetSetCookie function so managed code can set a cookie for a
 * URL.
 */
using System.Runtime.InteropServices;
namespace Common 
{ 
	public class BrowserCookieUpdater 
	{ 
		[DllImport("wininet.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern bool InternetSetCookie(
				string strUrlName, string strCookieName, string strCookieValue);

	}


}
