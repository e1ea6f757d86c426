/*
 * Wraps two native exports of Proxy.dll. One hands back, through a handle stored in the instance,
 * a Unicode string naming the proxy for a URL, and the other releases that string. FreeString
 * releases whatever handle the last GetIEProxyConfig call stored.
 */
using System;
using System.Runtime.InteropServices;

namespace Aldavo.ServerComm.HTTPManager
{
    public class ProxyApiWrapper
    {
        //uint ProxyAPI_GetIEProxyConfig(OUT HANDLE *phProxyUrl, LPCWSTR wszUrlToGetProxyFor)
        [DllImport("Proxy.dll", EntryPoint = "ProxyAPI_GetIEProxyConfig", CharSet = CharSet.Unicode)]
        private static extern UInt32 _GetIEProxyConfig(ref IntPtr hProxyUrl, [MarshalAs(UnmanagedType.LPWStr)] string strUrlToGetProxyFor);

        [DllImport("Proxy.dll", EntryPoint = "ProxyAPI_FreeString", CharSet = CharSet.Unicode)]
        private static extern UInt32 _FreeString(ref IntPtr hProxyUrl);

        public UInt32 GetIEProxyConfig(out string strProxyUrl, string strUrlToGet)
        {
            // The string is copied only when the native call returns 0 and the handle is non-zero.
            // Otherwise strProxyUrl is null, and the native code is returned unchanged.
            UInt32 ret_value = _GetIEProxyConfig(ref m_hProxyUrl, strUrlToGet);
            strProxyUrl = null;
            if (ret_value == 0 && m_hProxyUrl != IntPtr.Zero)
            {
                strProxyUrl = Marshal.PtrToStringUni(m_hProxyUrl);
            }
            return ret_value;
        }

        public UInt32 FreeString()
        {
            return _FreeString(ref m_hProxyUrl);
        }

        /// <summary>
        /// The native handle is shared by both calls. Each GetIEProxyConfig call passes it by
        /// reference and overwrites it.
        /// </summary>
        private IntPtr m_hProxyUrl = IntPtr.Zero;

    }
}
