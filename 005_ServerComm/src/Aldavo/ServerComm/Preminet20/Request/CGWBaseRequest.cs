/*
 * Frames each Preminet 2.0 request as a single root element. CreateRequestHeader opens it and
 * writes the shared header, the subclass writes its body, and CreateRequestTail closes it, so the
 * two calls must be paired around the body inside CreateRequest. The header uses the catalog's
 * session state to choose between a full configuration block and a session reference, and it
 * clears the catalog's IgnoreSession flag as a side effect. GetEntity reads the first entity under
 * a catalog's root.
 */
using System;

using System.Xml;
using System.Xml.Serialization;

using Aldavo.Request;
using Aldavo.Common.DataTypes.Preminet20;
using Common;

namespace Aldavo.ServerComm.Preminet20.Request
{
    public abstract class CGWBaseRequest : BaseRequest
    {
        public CGWBaseRequest(ICatalogBrowse catalog, Aldavo.Common.DataTypes.IDevice activeDevice, ISettings settings, IPaymentMethods confirmationInfo)
            : base(activeDevice, settings, catalog, confirmationInfo)
        {
        }

        protected void CreateRequestHeader(XmlWriter writer)
        {
            // Only the device is checked here; m_catalog is also dereferenced below and must not
            // be null.
            if (m_activeDevice == null)
            {
                throw new NullReferenceException("Active device cannot be null.");
            }

            // 1. Create optional root elements of request and session in terms of id.
            String responseId = string.Empty;
            String nextSession = string.Empty;
            // With no session yet, a new request id is used and nextSession is null, which forces
            // the configuration block below. With a session, the catalog's last response id and
            // its session are reused.
            if (m_catalog.Session == null || m_catalog.Session.Equals(String.Empty))
            {
                Decimal number = IdCreator.CreateRequestId();
                responseId = number.ToString();
                nextSession = null;
            }
            else
            {
                responseId = m_catalog.PreminetResponseId;
                nextSession = m_catalog.Session;
            }

            // 2. Write-out XML element of request
            writer.WriteStartElement(Preminet20CGW.PreminetRequest, Preminet20CGW.DefaultNS);
            // Binds the configuration prefix to its namespace on the root, so the binding is in
            // scope for every element beneath it.
            writer.WriteAttributeString("xmlns", Preminet20CGW.ConfigurationPrefix, null, Preminet20CGW.ConfigurationNS);
            writer.WriteAttributeString("xmlns", "xsi", null, Preminet20CGW.SchemaNS);
            writer.WriteAttributeString("namespace", m_catalog.Namespace); // Needed on each request.
            writer.WriteAttributeString("id", responseId);
            writer.WriteAttributeString("version", Preminet20CGW.Version);

            #region Network Info
            // IgnoreSession forces one full configuration block even when a session exists, then
            // is reset so the next request sends the session instead.
            if (m_catalog.IgnoreSession || nextSession == null)
            {
                m_catalog.IgnoreSession = false; // Restore
                writer.WriteStartElement("configuration");
                PrepareNetworkInfo(writer, m_activeDevice, Preminet20CGW.ConfigurationPrefix, Preminet20CGW.ConfigurationNS);
                PrepareDeviceClient(writer, m_activeDevice, Preminet20CGW.ConfigurationPrefix, Preminet20CGW.ConfigurationNS);
                PreparePCClient(writer, Preminet20CGW.ConfigurationPrefix, Preminet20CGW.ConfigurationNS);
                writer.WriteEndElement();
            }
            else
            {           // Subsequent uses the session id instead of complete configuration element.
                // Written as an attribute of the root; this works only because no child element
                // has been started in this branch.
                writer.WriteAttributeString("session", nextSession);
            }
            #endregion Network Info

            // Called with null, so no gpsLocation element is written.
            PrepareGPSLocation(writer, null, Preminet20CGW.ConfigurationPrefix, Preminet20CGW.ConfigurationNS);
            WriteCookies(writer);
            WriteQueryResponse(writer, Preminet20CGW.ConfigurationPrefix, Preminet20CGW.ConfigurationNS);
        }


        protected void CreateRequestTail(XmlWriter writer)
        {
            // Both helpers receive null and write nothing, so the tail only closes the root opened
            // in CreateRequestHeader.
            PrepareEmbeddedSession(writer, null);
            PrepareDetails(writer, null, Preminet20CGW.ConfigurationPrefix, Preminet20CGW.ConfigurationNS);

            writer.WriteEndElement(); // preminetRequest
        }

        private void PrepareEmbeddedSession(XmlWriter writer, Object obj)
        {
            if (obj == null)
            {
                return;
            }
            writer.WriteStartElement("embeddedSession");
            writer.WriteAttributeString("id", "");
            writer.WriteEndElement();
        }

        #region Util
        /// <summary>
        /// Returns the entity of the root node's first child. It returns null when the catalog is
        /// null, when GetRootNode throws ArgumentNullException, or when the root has no children.
        /// </summary>
        protected Entity GetEntity(Catalog20 catalog20)
        {
            if (catalog20 == null) return null;
            CatalogNode rootNode = null;
            CatalogNode node = null;
            try
            {
                rootNode = catalog20.GetRootNode();
                node = (CatalogNode)rootNode.FirstChild;
            }
            catch (ArgumentNullException)
            {
                return null;
            }

            if (node == null)
                return null;

            return node.GetEntity();
        }
        #endregion
    }
}
