/*
 * Stand-in for Proxy.dll (the Internet Explorer proxy lookup), for Mono on Linux.
 * Part of libjalrotor-native.so; ServerComm.dll.config maps "Proxy.dll" here.
 * It says there is no proxy for any address, so requests go straight to the server
 * (a proxy can still be set in the settings: ProxyAddress).
 */
#include <stddef.h>
#include <stdint.h>

uint32_t ProxyAPI_GetIEProxyConfig(void **proxyUrl, const uint16_t *urlToGetProxyFor)
{
    (void)urlToGetProxyFor;
    *proxyUrl = NULL;
    return 0;
}

uint32_t ProxyAPI_FreeString(void **proxyUrl)
{
    *proxyUrl = NULL;
    return 0;
}
