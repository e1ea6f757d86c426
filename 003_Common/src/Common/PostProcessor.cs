namespace Common
{
    using Common.Generic;

    /// <summary>
    /// For post processing downloaded files.
    /// Fetched when user triggers downloding manager and
    /// filled with downloaded content.
    /// </summary>
    internal class PostProcessor
    {
        private PostProcessorPlugins m_plugins = null;

        /// <summary>
        /// Plugins are discovered by reflection once, when the processor is built.
        /// </summary>
        public PostProcessor()
        {
            m_plugins = new PostProcessorPlugins();
            m_plugins.Initialize();
        }

        public IPostProcessPlugin FindPostProcessPlugin(string aKey)
        {
            IPostProcessPlugin plugin = null;

            if (aKey != null && m_plugins.ContainsKey(aKey))
            {
                plugin = m_plugins[aKey];
            }
            else 
            {
                // A null or unknown key gets the "*" plugin; if none is registered the indexer
                // throws KeyNotFoundException.
                plugin = m_plugins["*"];
            }

            return plugin;
        }
    }  
}
