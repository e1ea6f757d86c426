/*
 * Declares a plugin collection keyed by ECommandNumber that holds ICommandProcessorPlugin
 * instances and adds no members of its own.
 */
using Common;
using Common.Generic;
using Engine.CommandProcessor.Plugins;
using Aldavo.Common.Queueing;

namespace Engine.CommandProcessor
{
    public class CommandProcessorPlugins : TPluginCollection<ECommandNumber, ICommandProcessorPlugin> 
    {
        public CommandProcessorPlugins()
        {
        }   
    }
}
