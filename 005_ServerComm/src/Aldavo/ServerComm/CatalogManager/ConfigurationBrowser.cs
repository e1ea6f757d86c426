using System;
using Aldavo.ServerComm.HTTPManager;
using Aldavo.Common;
using Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Configuration10;
using Aldavo.Common.Queueing;
using Aldavo.ServerComm.CatalogManager;

namespace Aldavo.ServerComm.CatalogManager
{
    /// <summary>
    /// Fetches the configuration from the master URI.
    /// </summary>
    public class ConfigurationBrowser : BaseBrowser
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public ConfigurationBrowser()
        {
        }

        /// <summary>
        /// Do the real work
        /// </summary>
        /// <param name="state">BrowseCatalogState</param>
        /// <param name="httpMgr"></param>
        /// <param name="engine"></param>
        /// <param name="settings"></param>
        /// <param name="device"></param>
        protected override void DoBrowseWork(BrowseCatalogState state,
            IHTTPManager2 httpMgr,
            IEngine engine,
            ISettings settings,            
            IDevice device)
        {
            // "as" yields null when RequestInstance is not a ConfigurationRequest.
            CatalogManager.ConfigurationRequest request = state.RequestInstance as CatalogManager.ConfigurationRequest;

            // Status takes the HTTP result even on failure, and ResultData is set only on success
            // with a configuration present. Server errors still leave ResultData set but turn the
            // status into APPLICATION_ERROR.
            try
            {
                // Process the request
                if ((state.Status = httpMgr.ProcessRequest(settings.MasterUri, request)) == AldavoError.NO_ERROR && request.Configuration != null)
                {
                    // Process possible "application" -level errors
                    CatalogManager.ProcessServerErrors(engine, request.Configuration.Error, settings.MasterUri);

                    // Set the response in the state
                    state.ResultData = request.Configuration;

                    // Check if there are errors in the request
                    if (request.Configuration.Error != null && request.Configuration.Error.Count > 0)
                        state.Status = AldavoError.APPLICATION_ERROR;
                }
            }
            catch (Exception e)
            {
                // Set
                state.Status = AldavoError.SYSTEM_ERROR;
                // Any exception becomes SYSTEM_ERROR, and clearing ResultData keeps a partial
                // result from being handed on.
                state.Exception = e;
                state.ResultData = null;
            }
        }
    }
}
