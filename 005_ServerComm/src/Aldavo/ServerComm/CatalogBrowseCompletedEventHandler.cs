/*
 * Handler signature with a sender and standard async-completion arguments carrying error and
 * cancellation.
 */
using System.ComponentModel;

namespace Aldavo.ServerComm
{
    public delegate void CatalogBrowseCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
}
