/*
 * Describes a file being handled for transfer: its name, MIME and content type, device location,
 * follow-up action and direction, with setters for the parts that can change. It also declares an
 * internal plugin contract, keyed by string, that runs on such a handler.
 */
using System;
using Aldavo.Common.DataTypes;

namespace Aldavo.Common                     
{
    public enum EContentType
    {
        EUnknown,
        ERingtone,
        EWallpaper,
        EMusic,
        EApplication,
        ETheme,
        EHtmlPage,
        EVideo,
        EGame,
        EScreensaver,
        EStream,
        EImage,

        // Names used by the UI (004)
        Ringtone = ERingtone,
        /// <summary>
        /// ContentTypeAudio equals ERingtone (1) and ContentTypeImageJpg equals EWallpaper (2),
        /// rather than EMusic or EImage.
        /// </summary>
        ContentTypeAudio = ERingtone,
        Wallpaper = EWallpaper,
        ContentTypeImageJpg = EWallpaper,
        EContentTypeAbstractImage = EWallpaper,
        Audio = EMusic,
        ContentTypeAudioMp3 = EMusic,
        ContentTypeApplication = EApplication,
        ContentTypeVideo = EVideo,
        ContentTypeGame = EGame,
        Image = EImage,
        ContentTypeImage = EImage,
        EContentTypeImage = EImage
    };

    public interface IFileContentHandler
    {
        string Filename();
        string MimeType();
        string ContentTypeStr();
        string Location();
        EContentType ContentType();
        EFileTransferAction Action();
        EFileTransferDirection Direction();

        /// <summary>
        /// The three type setters return bool, while SetLocation and SetAction return nothing.
        /// </summary>
        bool SetMimeType(string mimetype);
        bool SetContentTypeStr(string contenttype);
        bool SetContentType(EContentType contenttype);
        void SetLocation(string location);
        void SetAction(EFileTransferAction action);

        void SetAsRingingTone();         //Set Ring tone
        void SetAsWallPaper();          //Set Wall Paper

    }


    internal interface IFileContentHandlerPlugin : global::Common.Generic.IPlugin<string>
    {
        bool Execute(IFileContentHandler fch);
    }
}
