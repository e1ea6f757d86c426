namespace Common
{
    /// <summary>
    /// describes the callback mechanism of the queue handler
    /// </summary>
    public interface IQueueMessageHandler
    {
        /// <summary>
        /// Called for each CommandItem taken from the queue.
        /// </summary>
        void HandleQueueMessage(CommandItem cmdItem);
    }
}
