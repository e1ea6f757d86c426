/*
 * Base class for notification plugins. The response step does nothing, so only the request pass of
 * an item has an effect unless a subclass overrides that step again.
 */
using Aldavo.Common.Queueing;
using Common;

namespace Engine.CommandProcessor
{
    public abstract class BaseNotifyPlugin : BaseCommandPlugin
    {
        public BaseNotifyPlugin(ECommandNumber cmdNum)
            : base(cmdNum)
        {
        }

        public override void ProcessorResponse(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            // Notify plugins have no response.
        }
    }
}
