namespace Common
{
    /// <summary>
    /// provides event channels to deliver events from engine modules to the UI and intra-engine
    /// </summary>
    public interface IEngineDispatcher
    {
        /// <summary>
        /// Separate channels for UI, server communication, phone communication and engine-internal
        /// events.
        /// </summary>
        IEventDispatcher UIEvent {get;}
        IEventDispatcher ServerCommEvent {get;}
        IEventDispatcher PhoneCommEvent { get;}
        IEventDispatcher EngineEvent { get; }
        /// <summary>
        /// Reference back to the owning engine.
        /// </summary>
        IEngine EngineInstance { get; }
    }
}
