using System;
using System.IO;
using System.Resources;
using Aldavo.Common.DataTypes;

namespace Common
{
    /// <summary>
    /// plugin layer for post processing downloaded content
    /// 
    /// should use the ZipLibrary to get data from different kind of package files (i.e. we don't want to ship any Zip.NET dll's with downloaders)
    /// plugin responsibilities:
    /// - be able to decompress & interpret theme files
    /// - be able to gather localized application font & background resource information and move them to the proper destination
    /// - be able to verify resources in case of adding new supported clients (i.e. adjusting UID's or column sizes of the application)
    /// - be able to post process any *.Content.Config.dat files
    /// - plugins are matched to PluginZipFileNamespace & package's MIME/File type defined by NAMESPACE.Plugins.Config.xml
    /// - plugins are instantiated via the GenericServiceFacility 
    /// - plugins must implement an interface IPostProcessPluginFileDownload
    /// </summary>
    internal interface IPostProcessPlugin : Common.Generic.IPlugin<String>
    {
        /// <summary>
        /// targetFile is passed by ref so the plugin can change where the processed file ends up.
        /// </summary>
        EDownloadStatus DoPostProcess(Stream dataStream, FileDownload download, ref String targetFile, ISettings settings);

        /// <summary>
        /// Asks a running DoPostProcess to stop.
        /// </summary>
        void CancelPostProcess();
    }
}
