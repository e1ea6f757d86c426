/*
 * Base class for command plugins. Each subclass fixes one command number through the constructor
 * and exposes it as Key. It also supplies a request step and a response step, and
 * CommandItemProcessor picks between them.
 */
using Aldavo.Common.Queueing;
using Common;
using Common.Generic;

namespace Engine.CommandProcessor
{
    public abstract class BaseCommandPlugin : ICommandProcessorPlugin, IPlugin<ECommandNumber>
    {
        private ECommandNumber m_cmdNumber;
        #region ICommandProcessorPlugin Members

        public ECommandNumber Key
        {
            get { return m_cmdNumber; }
        }

        /// <summary>
        /// Runs on an item's first pass, before CommandItemProcessor marks the item processed.
        /// </summary>
        public abstract void ProcessRequest(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings);

        public abstract void ProcessorResponse(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings);

        #endregion

        public BaseCommandPlugin(ECommandNumber cmdNum)
        {
            m_cmdNumber = cmdNum;
        }
    }
}
