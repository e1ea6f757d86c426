using Aldavo.Common.Queueing;
using Common;
using Common.Generic;

namespace Engine.CommandProcessor
{
    /// <summary>
    /// This interface needs to be exposed by Plugin so that it can be loaded by
    /// Command Processor
    /// Plugin can be used to encapsulate functionality for accepting/rejecting/sending
    /// a command
    /// </summary>
    public interface ICommandProcessorPlugin : IPlugin<ECommandNumber>
    {
        /// <summary>
        /// A command is coming either from UI or External Interface
        /// </summary>
        void ProcessRequest(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings);

        /// <summary>
        /// A command response is coming either from UI or External Interface
        /// </summary>
        void ProcessorResponse(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings);
    }
}
