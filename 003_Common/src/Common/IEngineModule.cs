using System;

namespace Common
{
    public interface IEngineModule
    {
        /// <summary>
        /// Initializes the Module (i.e. creating a queue etc.) and sets some internal parameters of the module 
        /// (i.e. provides a pointer to the engine)
        /// </summary>
        /// <param name="settings"></param>
        void InitializeModule(IEngine engine, Int32 queueLimit, ISettings settings);

        IEngine Engine { get; }

        ISettings Settings { get; }
    }
}
