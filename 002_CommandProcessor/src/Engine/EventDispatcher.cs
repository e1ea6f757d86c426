/*
 * Holds a multicast set of command listeners and delivers each dispatched command to them one by
 * one. Listeners are added either through the event accessors or through AddListener and
 * RemoveListener. A throwing listener does not stop the remaining ones from running.
 */
using System;
using System.Runtime.CompilerServices;

using Aldavo.Common;
using Common;

namespace Engine
{
    public class EventDispatcher : IEventDispatcher
    {
        #region Private Members
        private object m_lock = new object();
        CommandDelegate m_CommandDel;
        #endregion

        #region IEventDispatcher Members
        public event CommandDelegate CommandListeners
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_CommandDel += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_CommandDel -= value;
            }
        }

        public void DispatchCommand(CommandItem cmdItem, IEngine engine, ISettings settings)
        {
            // Reading m_CommandDel once into a local means a listener added or removed
            // mid-dispatch does not affect this pass. Delegates are immutable, so += and -= build
            // a new delegate instead of changing this one.
            CommandDelegate del = m_CommandDel;
            if (del != null)
            {
                foreach (CommandDelegate listener in del.GetInvocationList())
                {
                    try
                    {
                        listener(cmdItem, engine, settings);
                    }
                    catch (Exception)
                    {
                        // The exception is swallowed and recorded on the item as
                        // Implementation_Error, and the loop moves on to the next listener, which
                        // sees the changed ErrorCode.
                        cmdItem.ErrorCode = AldavoError.Implementation_Error;
                    }
                }
            }
        }

        public void AddListener(CommandDelegate cmdDelegate)
        {
            lock (m_lock)
            {
                m_CommandDel += cmdDelegate;
            }
        }

        public void RemoveListener(CommandDelegate cmdDelegate)
        {
            lock (m_lock)
            {
                m_CommandDel -= cmdDelegate;
            }
        }

        #endregion
    }
}
