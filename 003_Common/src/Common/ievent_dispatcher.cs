namespace Common
{
    /// <summary>
    /// dispatches events to subscribers
    /// </summary>
    public interface IEventDispatcher
    {
        /// <summary>
        /// dispatches an event to the listeners
        /// </summary>
        /// <param name="cmdItem">the event to dispatch</param>
        /// <param name="engine"></param>
        /// <param name="settings"></param>
        void DispatchCommand(CommandItem cmdItem, IEngine engine, ISettings settings);

        /// <summary>
        /// Adds a delegate to the exisiting dispatchers
        /// </summary>
        /// <param name="cmdDelegate">the delegate to add</param>
        void AddListener(CommandDelegate cmdDelegate);

        /// <summary>
        /// Removes an exisiting delegate from the dispatchers.
        /// </summary>
        /// <param name="cmdDelegate"></param>
        void RemoveListener(CommandDelegate cmdDelegate);
    }
}
