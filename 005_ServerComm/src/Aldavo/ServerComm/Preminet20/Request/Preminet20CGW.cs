/*
 * Holds static read-only strings for building protocol request XML: namespace URIs, the
 * schema-instance namespace, the protocol version, the configuration prefix and the request root
 * element name.
 */
using System;

namespace Aldavo.ServerComm.Preminet20.Request
{
    /// <summary>
    /// Summary description for Preminet20CGW.
    /// </summary>
    sealed class Preminet20CGW
    {
        //Default name space
        public static readonly string DefaultNS = "http://catalog.example/protocol/v/2/0";
        public static readonly string ConfigurationNS = "http://catalog.example/protocol/configuration/v/1/0";
        public static readonly string SchemaNS = "http://www.w3.org/2001/XMLSchema-instance";
        /// <summary>
        /// Holds the same value as DefaultNS.
        /// </summary>
        public static readonly string ProtocolNS = "http://catalog.example/protocol/v/2/0";
        public static readonly string Version = "2.0";
        public static readonly string ConfigurationPrefix = "cp";
        public static readonly string PreminetRequest = "preminetRequest";
    }
}
