/*
 * Contract for loading catalogs from a URI and browsing a catalog's child nodes by access key,
 * each for a device and command item and returning an AldavoError, plus shutdown and a settable
 * cookie map keyed by string.
 */
using System.Collections.Generic;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Configuration10;
using Aldavo.Common.DataTypes.Preminet20;

namespace Aldavo.ServerComm.CatalogManager
{
    /// <summary>
    /// CatalogManager interface.
    /// </summary>
    public interface ICatalogManager
    {
        AldavoError GetCatalogs(string uri, IDevice device, global::Common.CommandItem cmdItem);
        AldavoError BrowseCatalogChildNodes(IDevice device, global::Common.CommandItem cmdItem, string catalogAccessKey);
        void Shutdown();

		Dictionary<string, CookieOperation> Cookies
		{
			get;
			set;
		}
    }
}
