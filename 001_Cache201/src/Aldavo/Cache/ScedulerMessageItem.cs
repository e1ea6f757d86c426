/*
 * Wraps one scheduler command in a class, because MessageQueue requires a reference type and
 * treats null as an empty queue.
 */
namespace Aldavo.Cache
{
    public enum EScedulerMessage { DoScavenging, DoExpirations, Rundown}
    public class ScedulerMessageItem
    {
        private EScedulerMessage m_message;

        public EScedulerMessage Message
        {
            get { return m_message; }
            set { m_message = value; }
        }

        public ScedulerMessageItem(EScedulerMessage message)
        {
            m_message = message;
        }
    }
}
