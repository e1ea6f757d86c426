namespace Common
{
    /// <summary>
    /// should be implemented by objects that bum up the queue
    /// </summary>
    public interface ICommandItemProcessor
    {
        /// <summary>
        /// the CommandItem is expected to be processed upon return
        /// </summary>
        /// <param name="cmdItem">the item to process</param>
        /// <param name="engineDispatcher"></param>
        /// <param name="settings"></param>
        void ProcessCommand(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings);
    }
}
