namespace Common
{
    /// <summary>
    /// Same signature that IEventDispatcher.AddListener and RemoveListener accept.
    /// </summary>
    public delegate void CommandDelegate(CommandItem item, IEngine engine, ISettings settings);

    public interface IEngine
    {
        /// <summary>
        /// putting a command into a queue
        /// </summary>
        /// <param name="commandItem">the command item to execute</param>
        /// <returns>>BE_OK</returns>
        ulong EnqueueCommand(CommandItem commandItem);

        /// <summary>
        /// Gives modules access to the event channels without holding the dispatcher themselves.
        /// </summary>
        IEngineDispatcher EngineDispatcher { get; }
    }
}
