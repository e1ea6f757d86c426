/*
 * Routes each command item to the plugin registered for its command number. The item's Processed
 * flag decides which step runs: the plugin's request step on the first pass, and its response step
 * on any later pass.
 */
using System.Collections.Generic;
using Common;
using Aldavo.Common.Queueing;
using Aldavo.Common;

namespace Engine.CommandProcessor
{
    public class CommandItemProcessor : ICommandItemProcessor
    {
        private CommandProcessorPlugins m_plugins;

        public CommandItemProcessor()
        {
            m_plugins = new CommandProcessorPlugins();
            // Fills the plugin collection before any ProcessCommand call can look a plugin up.
            m_plugins.Initialize();
        }

        public void ProcessCommand(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            try
            {
                // The lookup comes before the Processed check, so a command number with no plugin
                // ends in the ID_NOT_FOUND handler on either pass.
                ICommandProcessorPlugin cmdProcessorPlugin = m_plugins[cmdItem.CommandNumber];
                if (!cmdItem.Processed)
                {
                    cmdProcessorPlugin.ProcessRequest(cmdItem, engineDispatcher, settings);
                    // Set only after the request step returns, so if that step throws, the item
                    // stays unprocessed.
                    cmdItem.Processed = true;
                }
                else
                {
                    cmdProcessorPlugin.ProcessorResponse(cmdItem, engineDispatcher, settings);
                    cmdItem.ResponseHandled = true;
                }
            }
            catch (KeyNotFoundException)
            {
                cmdItem.ErrorCode = AldavoError.ID_NOT_FOUND;
            }
        }
    }
}
