/*
 * Progress callback signature that carries only the event arguments, with no sender.
 */
using System.ComponentModel;

namespace Aldavo.ServerComm
{
    public delegate void ProgressChangedEventHandler(ProgressChangedEventArgs e);
}
