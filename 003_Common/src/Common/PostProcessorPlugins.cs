namespace Common
{
    using Common.Generic;

    /// <summary>
    /// This is the controller class for finding out the right
    /// postprocess plugin for a given downloaded content type.
    /// </summary>
    internal class PostProcessorPlugins : TPluginCollection<string, IPostProcessPlugin>
    {
    }
}
