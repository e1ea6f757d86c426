using System;
using System.Runtime.CompilerServices;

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
            try
            {
                if (m_CommandDel != null)
                {
                    m_CommandDel(cmdItem, engine, settings);
                }
            }
            catch (Exception)
            {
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
