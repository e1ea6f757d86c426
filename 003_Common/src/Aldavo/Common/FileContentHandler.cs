/*
 * Works out how a transferred file should be handled: its content type, MIME type, target location
 * and transfer action. ParseContent looks up a keyed plugin by the lower-cased file extension,
 * then by the MIME type, then by the content type string, and finally by the "*" fallback,
 * stopping at the first plugin that returns true. Plugins see the handler through
 * IFileContentHandler, whose setters only fill values not yet set, so whatever the caller or an
 * earlier plugin stored wins, while the public setters overwrite. Extension plugins record a MIME
 * type and then run their MIME plugin base, which records a content type and then runs a generic
 * image, audio, video or install plugin that chooses the location and action. The plugin
 * collection is static and shared by all instances; the first handler constructed builds it.
 */
using System;
using System.IO;
using Aldavo.Common.DataTypes;

namespace Aldavo.Common
{
    public class FileContentHandler : IFileContentHandler
    {
        /// <summary>
        /// The first constructor call builds and initialises the shared plugin collection and sets
        /// this flag, and every later instance reuses that collection.
        /// </summary>
        private static bool m_pluginsInitialized;
        private static FileContentHandlerPlugins m_plugins;
        /// <summary>
        /// The filename is stored as given and may include a directory part; Filename() and
        /// Extension() strip that part on read.
        /// </summary>
        private string m_filename;
        private string m_MIMEType;
        /// <summary>
        /// Every setter that writes either the string form or the enum form of the content type
        /// also rewrites the other, so the two stay in step.
        /// </summary>
        private string m_contentTypeStr;
        private EContentType m_contentType;
        private string m_location;
        private EFileTransferAction m_action;
        /// <summary>
        /// An optional callback consulted by SetAsRingingTone and SetAsWallPaper. It is null by
        /// default, and while it is null those two calls change nothing.
        /// </summary>
        private FileContentHandlerQueries m_queries;
        /// <summary>
        /// The constructor sets this to ToDevice; several plugins fill a location only for that
        /// direction.
        /// </summary>
        private EFileTransferDirection m_direction;

        /// <summary>
        /// Produces the string kept in m_contentTypeStr. EUnknown, EStream and any value without a
        /// case all give "ContentType.Other".
        /// </summary>
        private string ContentTypeToString(EContentType contentType)
        {
            string str = string.Empty;
            switch (contentType)
            {
                case EContentType.EUnknown:
                    str = "ContentType.Other";
                    break;

                case EContentType.ERingtone:
                    str = "ContentType.Ringtone";
                    break;

                case EContentType.EWallpaper:
                    str = "ContentType.Wallpaper";
                    break;

                case EContentType.EMusic:
                    str = "ContentType.Music";
                    break;

                case EContentType.EApplication:
                    str = "ContentType.Application";
                    break;

                case EContentType.ETheme:
                    str = "ContentType.Theme";
                    break;

                case EContentType.EHtmlPage:
                    str = "ContentType.Html";
                    break;

                case EContentType.EVideo:
                    str = "ContentType.Video";
                    break;

                case EContentType.EGame:
                    str = "ContentType.Game";
                    break;

                case EContentType.EScreensaver:
                    str = "ContentType.Screensaver";
                    break;

                case EContentType.EStream:
                    str = "ContentType.Other";
                    break;

                case EContentType.EImage:
                    str = "ContentType.Image";
                    break;

                default:
                    str = "ContentType.Other";
                    break;
            }

            return str;
        }
        /// <summary>
        /// Inverse mapping, applied whenever the string form is set. Matching is exact and
        /// case-sensitive, and only the strings listed are recognised. Null, empty text,
        /// "ContentType.Other" and any other text all give EUnknown.
        /// </summary>
        private EContentType StringToContentType(string contentType)
        {
            EContentType result = EContentType.EUnknown;
            if (!string.IsNullOrEmpty(contentType))
            {
                switch (contentType)
                {
                    case "ContentType.Other":
                        result = EContentType.EUnknown;
                        break;

                    case "ContentType.Ringtone":
                        result = EContentType.ERingtone;
                        break;

                    case "ContentType.Wallpaper":
                        result = EContentType.EWallpaper;
                        break;

                    case "ContentType.Music":
                        result = EContentType.EMusic;
                        break;

                    case "ContentType.Application":
                        result = EContentType.EApplication;
                        break;

                    case "ContentType.Theme":
                        result = EContentType.ETheme;
                        break;

                    case "ContentType.Html":
                        result = EContentType.EHtmlPage;
                        break;

                    case "ContentType.Video":
                        result = EContentType.EVideo;
                        break;

                    case "ContentType.Game":
                        result = EContentType.EGame;
                        break;

                    case "ContentType.Screensaver":
                        result = EContentType.EScreensaver;
                        break;

                    default:
                        result = EContentType.EUnknown;
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Lower-cased so that "photo.JPG" matches the ".jpg" key. Returns null when no filename is
        /// set. For a name without a dot, Path.GetExtension yields an empty string, which matches
        /// none of the keys defined here.
        /// </summary>
        public string Extension()
        {
            if (string.IsNullOrEmpty(m_filename))
            {
                return null;
            }

            return Path.GetExtension(m_filename).ToLower();
        }
        public string Filename()
        {
            if (string.IsNullOrEmpty(m_filename))
            {
                return null;
            }

            return Path.GetFileName(m_filename);
        }
        public string MimeType()
        {
            return m_MIMEType;
        }
        public string ContentTypeStr()
        {
            return m_contentTypeStr;
        }
        public EContentType ContentType()
        {
            return m_contentType;
        }
        public EFileTransferAction Action()
        {
            return m_action;
        }
        public EFileTransferDirection Direction()
        {
            return m_direction;
        }
        /// <summary>
        /// Never returns null or empty: an unset location reads as LocContentStr.Others, so a
        /// plugin comparing Location() with Others cannot tell an unset location from one set to
        /// Others.
        /// </summary>
        public string Location()
        {
            if (string.IsNullOrEmpty(m_location))
            {
                return LocContentStr.Others;
            }

            return m_location;
        }
        /// <summary>
        /// The explicit interface setters are what plugins reach through IFileContentHandler. They
        /// write only while the value is still unset and report whether they did, so the first
        /// writer wins. Here an existing non-empty MIME type is kept and false is returned.
        /// </summary>
        bool IFileContentHandler.SetMimeType(string mimetype)
        {
            if (string.IsNullOrEmpty(m_MIMEType))
            {
                m_MIMEType = mimetype;
                return true;
            }

            return false;
        }
        /// <summary>
        /// Besides an empty value, "ContentType.Other" also counts as unset here, so a generic
        /// string can still be refined; the enum is then recomputed from the new string.
        /// </summary>
        bool IFileContentHandler.SetContentTypeStr(string contenttype)
        {
            if (string.IsNullOrEmpty(m_contentTypeStr) || ("ContentType.Other".Equals(m_contentTypeStr)))
            {
                m_contentTypeStr = contenttype;
                m_contentType = StringToContentType(m_contentTypeStr);
                return true;
            }

            return false;
        }
        /// <summary>
        /// Writes only while the enum is EUnknown, and on success rewrites the string too, e.g.
        /// EMusic gives "ContentType.Music". Setting EUnknown while the type is still unknown also
        /// succeeds and turns the string into "ContentType.Other".
        /// </summary>
        bool IFileContentHandler.SetContentType(EContentType contenttype)
        {
            if (EContentType.EUnknown == m_contentType)
            {
                m_contentType = contenttype;
                m_contentTypeStr = ContentTypeToString(m_contentType);
                return true;
            }

            return false;
        }
        /// <summary>
        /// Guarded like the setters above but returns nothing, so a caller cannot tell whether a
        /// location was already present.
        /// </summary>
        void IFileContentHandler.SetLocation(string location)
        {
            if (string.IsNullOrEmpty(m_location))
            {
                m_location = location;
            }
        }
        /// <summary>
        /// The action is not guarded: every call overwrites it, so the last plugin to set it
        /// decides.
        /// </summary>
        void IFileContentHandler.SetAction(EFileTransferAction action)
        {
            m_action = action;
        }

        /// <summary>
        /// The public setters from here on overwrite unconditionally, bypassing the first-writer
        /// rule of the interface versions. A caller uses them to seed state before ParseContent.
        /// </summary>
        public void SetFilename(string filename)
        {
            m_filename = filename;
        }
        /// <summary>
        /// Prefers bfti.Filename, then only the file-name part of SourceFile. When neither is set
        /// it clears the name, so a reused handler keeps no stale filename.
        /// </summary>
        public void SetFilename(BaseFileTransferInfo bfti)
        {
            if (!string.IsNullOrEmpty(bfti.Filename))
            {
                m_filename = bfti.Filename;
            }
            else if (!string.IsNullOrEmpty(bfti.SourceFile))
            {
                m_filename = Path.GetFileName(bfti.SourceFile);
            }
            else
            {
                m_filename = null;
            }
        }
        public void SetMimeType(string mimetype)
        {
            m_MIMEType = mimetype;
        }
        public void SetContentTypeStr(string contenttype)
        {
            m_contentTypeStr = contenttype;
            m_contentType = StringToContentType(m_contentTypeStr);
        }
        public void SetContentType(EContentType contenttype)
        {
            m_contentType = contenttype;
            m_contentTypeStr = ContentTypeToString(m_contentType);
        }
        public void SetLocation(string location)
        {
            m_location = location;
        }
        public void SetAction(EFileTransferAction action)
        {
            m_action = action;
        }
        /// <summary>
        /// This overload of SetAction stores the transfer direction, with the same effect as
        /// SetDirection.
        /// </summary>
        public void SetAction(EFileTransferDirection direction)
        {
            m_direction = direction;
        }

        /// <summary>
        /// Returns the content type, filename, MIME type, location and content type string to unset
        /// and the action to CopyOnly, so the guarded setters accept values again. The direction
        /// and the queries object are left as they are.
        /// </summary>
        public void Reset()
        {
            m_contentType = EContentType.EUnknown;
            m_filename = null;
            m_MIMEType = null;
            m_location = null;
            m_contentTypeStr = null;
            m_action = EFileTransferAction.CopyOnly;
        }
        /// <summary>
        /// Changes the action to SetRingTone only when a queries object is set and its
        /// SetAsRingingtone returns true for this handler; otherwise the action is unchanged. It
        /// writes through the public SetAction, so it replaces any earlier action.
        /// </summary>
        public void SetAsRingingTone()
        {
            if (null != m_queries && m_queries.SetAsRingingtone(this))
            {
                SetAction(EFileTransferAction.SetRingTone);
            }
        }
        public void SetAsWallPaper()
        {
            if (null != m_queries && m_queries.SetAsWallpaper(this))
            {
                SetAction(EFileTransferAction.SetWallPaper);
            }
        }

        /// <summary>
        /// Only the first instance creates and initialises the static plugin collection. Every
        /// instance starts with direction ToDevice and no queries object.
        /// </summary>
        public FileContentHandler()
        {
            if (false == m_pluginsInitialized)
            {
                m_plugins = new FileContentHandlerPlugins();
                m_plugins.Initialize();

                m_pluginsInitialized = true;
            }
            m_direction = EFileTransferDirection.ToDevice;
            m_queries = null;
        }
        /// <summary>
        /// Each key is read only after the previous plugin has run, so a value an extension plugin
        /// writes feeds the next lookup, and the || chain stops at the first plugin that returns
        /// true. Example: "song.mp3" heading to the device with nothing else set: ".mp3" records
        /// "audio/x-mpeg", the type becomes EMusic, the location becomes DigitalSounds, and the
        /// result is true.
        /// </summary>
        public bool ParseContent()
        {
            return ExecutePlugin(Extension())
                || ExecutePlugin(MimeType())
                || ExecutePlugin(ContentTypeStr())
                || ExecutePlugin("*");
        }

        public void SetDirection(EFileTransferDirection direction)
        {
            m_direction = direction;
        }
        /// <summary>
        /// Seeds the handler from bfti with the overwriting setters, so values already in bfti beat
        /// anything a plugin would fill. Afterwards it copies back only the content type string,
        /// MIME type and action; location stays on the handler. Example: "a.mp3" with MIME
        /// "audio/mpeg" and type "ContentType.Ringtone". ".mp3" fails because a MIME type is set,
        /// and "audio/mpeg" fails because the type is already ERingtone. "ContentType.Ringtone"
        /// then runs the audio handling and returns true.
        /// </summary>
        public bool ParseContent(ref Aldavo.Common.DataTypes.BaseFileTransferInfo bfti)
        {
            this.SetDirection(bfti.Direction);
            this.SetContentTypeStr(bfti.ContentType);
            this.SetMimeType(bfti.MIMEType);
            this.SetAction(bfti.Action);
            this.SetFilename(bfti);
            bool plugin = ParseContent();
            bfti.ContentType = m_contentTypeStr;
            bfti.MIMEType = m_MIMEType;
            bfti.Action = m_action;
            return plugin;
        }
        public void SetQueries(FileContentHandlerQueries queries)
        {
            m_queries = queries;
        }
        /// <summary>
        /// Returns false when the key is null, is not in the collection, or maps to a null plugin.
        /// Otherwise it returns the plugin's own result, which ParseContent treats as handled.
        /// </summary>
        private bool ExecutePlugin(string key)
        {
            IFileContentHandlerPlugin plugin = null;
            if (null != key && m_plugins.ContainsKey(key))
            {
                plugin = m_plugins[key];

                return (null == plugin) ? false : plugin.Execute(this);
            }

            return false;
        }
    }

    /// <summary>
    /// Keyed plugin collection built on the generic plugin library. Its Initialize runs once, in
    /// the first FileContentHandler constructor, before any lookup.
    /// </summary>
    class FileContentHandlerPlugins : global::Common.Generic.TPluginCollection<string, IFileContentHandlerPlugin>
    {
        public FileContentHandlerPlugins()
        {
        }
    }
    /// <summary>
    /// Base for the plugins: Key exposes GetKey, so each subclass states the lookup key it answers
    /// to. Execute acts on the handler and returns true to end the lookup chain.
    /// </summary>
    public abstract class BaseFileContentHandlerPlugin : IFileContentHandlerPlugin, global::Common.Generic.IPlugin<string>
    {
        protected abstract string GetKey();
        public string Key
        {
            get { return GetKey(); }
        }

        public abstract bool Execute(IFileContentHandler fch);
    }

    class DefaultFileContentHandler : BaseFileContentHandlerPlugin
    {
        protected override string GetKey()
        {
            return "*";
        }

        /// <summary>
        /// The "*" fallback always returns false, so ParseContent reports no match even though
        /// defaults are applied. The type write succeeds only while the type is unknown, and it
        /// then sets the string to "ContentType.Other". Location Others is offered only for
        /// transfers to the device, and the action is forced to CopyOnly.
        /// </summary>
        public override bool Execute(IFileContentHandler fch)
        {
            fch.SetContentType(EContentType.EUnknown);
            if (EFileTransferDirection.ToDevice == fch.Direction())
            {
                fch.SetLocation(LocContentStr.Others);
            }
            fch.SetAction(EFileTransferAction.CopyOnly);
            return false;
        }
    }

    class DefaultDfcContentHandler : BaseFileContentHandlerPlugin
    {
        protected override string GetKey()
        {
            return ".dcf";
        }

        public override bool Execute(IFileContentHandler fch)
        {
            // Derives the type from the location already chosen, read through Location(). An unset
            // location therefore counts as Others and matches neither branch. The method returns
            // true whether or not a type was set.
            if (fch.Location() == LocContentStr.Images)
            {
                fch.SetContentType(EContentType.EWallpaper);
            }
            if (fch.Location() == LocContentStr.Sounds
                || fch.Location() == LocContentStr.DigitalSounds
                || fch.Location() == LocContentStr.SimpleSounds
                )
            {
                fch.SetContentType(EContentType.ERingtone);
            }

            return true;
        }
    }
    class DefaultAudioContentHandler : BaseFileContentHandlerPlugin
    {
        protected override string GetKey()
        {
            return "generic/audio";
        }

        public override bool Execute(IFileContentHandler fch)
        {
            // CopyOnly is set first so that SetAsRingingTone, which overwrites the action, can
            // still raise it to SetRingTone when the queries object agrees. The location and
            // ring-tone steps apply only to transfers to the device.
            fch.SetAction(EFileTransferAction.CopyOnly);
            if (EFileTransferDirection.ToDevice == fch.Direction())
            {
                fch.SetLocation(LocContentStr.DigitalSounds);
                fch.SetAsRingingTone();
            }

            return true;
        }
    }
    class DefaultImageContentHandler : BaseFileContentHandlerPlugin
    {
        protected override string GetKey()
        {
            return "generic/image";
        }

        public override bool Execute(IFileContentHandler fch)
        {
            // Same order as the audio case: CopyOnly first, then SetAsWallPaper may replace it
            // with SetWallPaper, and only toward the device.
            fch.SetAction(EFileTransferAction.CopyOnly);
            if (EFileTransferDirection.ToDevice == fch.Direction())
            {
                fch.SetLocation(LocContentStr.Images);
                fch.SetAsWallPaper();
            }

            return true;
        }
    }
    /// <summary>
    /// Keyed subclasses such as this one reuse the parent's Execute unchanged and differ only in
    /// the key they register under.
    /// </summary>
    class ImageContentHandler : DefaultImageContentHandler
    {
        protected override string GetKey()
        {
            return "ContentType.Image";
        }
    }
    class WallpaperContentHandler : DefaultImageContentHandler
    {
        protected override string GetKey()
        {
            return "ContentType.Wallpaper";
        }
    }
    class RingToneContentHandler : DefaultAudioContentHandler
    {
        protected override string GetKey()
        {
            return "ContentType.Ringtone";
        }
    }
    class MusicContentHandler : DefaultAudioContentHandler
    {
        protected override string GetKey()
        {
            return "ContentType.Music";
        }
    }
    class InstallableContentHandler : BaseFileContentHandlerPlugin
    {
        protected override string GetKey()
        {
            return "generic/installable";
        }

        public override bool Execute(IFileContentHandler fch)
        {
            // Install for transfers to the device, CopyOnly otherwise; the action overwrites
            // anything set earlier.
            if (EFileTransferDirection.ToDevice == fch.Direction())
            {
                fch.SetAction(EFileTransferAction.Install);
            }
            else
            {
                fch.SetAction(EFileTransferAction.CopyOnly);
            }

            return true;
        }
    }
    class ApplicationContentHandler : InstallableContentHandler
    {
        protected override string GetKey()
        {
            return "ContentType.Application";
        }
    }
    class ThemeContentHandler : InstallableContentHandler
    {
        protected override string GetKey()
        {
            return "ContentType.Theme";
        }
    }
    class GameContentHandler : InstallableContentHandler
    {
        protected override string GetKey()
        {
            return "ContentType.Game";
        }

        /// <summary>
        /// Games is offered only toward the device and is kept only if no location was set yet. The
        /// base then chooses Install or CopyOnly and returns true.
        /// </summary>
        public override bool Execute(IFileContentHandler fch)
        {
            if (EFileTransferDirection.ToDevice == fch.Direction())
            {
                fch.SetLocation(LocContentStr.Games);
            }
            return base.Execute(fch);
        }
    }
    class HtmlContentHandler : BaseFileContentHandlerPlugin
    {
        protected override string GetKey()
        {
            return "ContentType.Html";
        }

        public override bool Execute(IFileContentHandler fch)
        {
            if (EFileTransferDirection.ToDevice == fch.Direction())
            {
                fch.SetLocation(LocContentStr.Others);
            }
            // Always CopyOnly; the location is offered only for transfers to the device, so this
            // returns true with the action set in either direction.
            fch.SetAction(EFileTransferAction.CopyOnly);
            return true;
        }
    }
    class VideoContentHandler : BaseFileContentHandlerPlugin
    {
        protected override string GetKey()
        {
            return "ContentType.Video";
        }

        public override bool Execute(IFileContentHandler fch)
        {
            fch.SetAction(EFileTransferAction.CopyOnly);
            if (EFileTransferDirection.ToDevice == fch.Direction())
            {
                fch.SetLocation(LocContentStr.Videos);
            }
            return true;
        }
    }
    class ScreensaverContentHandler : BaseFileContentHandlerPlugin
    {
        protected override string GetKey()
        {
            return "ContentType.Screensaver";
        }

        public override bool Execute(IFileContentHandler fch)
        {
            fch.SetAction(EFileTransferAction.CopyOnly);
            if (EFileTransferDirection.ToDevice == fch.Direction())
            {
                fch.SetLocation(LocContentStr.Others);
            }
            return true;
        }
    }

    /// <summary>
    /// MIME-level plugins first claim a content type. If a type is already set, SetContentType
    /// fails, the base is skipped, and the false result lets ParseContent try the next key.
    /// Example: "image/png" with an unknown type becomes EWallpaper and then gets the image
    /// handling.
    /// </summary>
    class MimeImageContentHandler : WallpaperContentHandler
    {
        protected override string GetKey()
        {
            return "MIME/image";
        }

        public override bool Execute(IFileContentHandler fch)
        {
            return fch.SetContentType(EContentType.EWallpaper) && base.Execute(fch);
        }
    }

    /// <summary>
    /// The specific image MIME keys below inherit this wallpaper behaviour and change only the key.
    /// </summary>
    class MimeJpgContentHandler : MimeImageContentHandler
    {
        protected override string GetKey()
        {
            return "image/jpg";
        }
    }
    class MimeJpegContentHandler : MimeImageContentHandler
    {
        protected override string GetKey()
        {
            return "image/jpeg";
        }
    }
    class MimeGifContentHandler : MimeImageContentHandler
    {
        protected override string GetKey()
        {
            return "image/gif";
        }
    }
    class MimeBmpContentHandler : MimeImageContentHandler
    {
        protected override string GetKey()
        {
            return "image/bmp";
        }
    }
    class MimeXBmpContentHandler : MimeImageContentHandler
    {
        protected override string GetKey()
        {
            return "image/x-ms-bmp";
        }
    }
    class MimeXPngContentHandler : MimeImageContentHandler
    {
        protected override string GetKey()
        {
            return "image/x-png";
        }
    }
    class MimePngContentHandler : MimeImageContentHandler
    {
        protected override string GetKey()
        {
            return "image/png";
        }
    }
    class OldMimeSvgContentHandler : MimeImageContentHandler
    {
        protected override string GetKey()
        {
            return "image/svg-xml";
        }
    }
    class MimeSvgContentHandler : MimeImageContentHandler
    {
        protected override string GetKey()
        {
            return "image/svg+xml";
        }
    }

    class MimeAudioContentHandler : MusicContentHandler
    {
        protected override string GetKey()
        {
            return "MIME/audio";
        }

        /// <summary>
        /// Claims EMusic and then runs the audio handling. That handling can still turn the action
        /// into SetRingTone through the queries object, although the stored type stays EMusic.
        /// </summary>
        public override bool Execute(IFileContentHandler fch)
        {
            return fch.SetContentType(EContentType.EMusic) && base.Execute(fch);
        }
    }

    class MimeMpegContentHandler : MimeAudioContentHandler
    {
        protected override string GetKey()
        {
            return "audio/x-mpeg";
        }
    }
    class MimeXWavContentHandler : MimeAudioContentHandler
    {
        protected override string GetKey()
        {
            return "audio/x-wav";
        }
    }
    class MimeWavContentHandler : MimeAudioContentHandler
    {
        protected override string GetKey()
        {
            return "audio/wav";
        }
    }
    class MimeMidiContentHandler : MimeAudioContentHandler
    {
        protected override string GetKey()
        {
            return "audio/midi";
        }
    }
    class MimeMpeg3ContentHandler : MimeAudioContentHandler
    {
        protected override string GetKey()
        {
            return "audio/mpeg3";
        }
    }
    class MimeAudioMpegContentHandler : MimeAudioContentHandler
    {
        protected override string GetKey()
        {
            return "audio/mpeg";
        }
    }
    class MimeXMidiContentHandler : MimeAudioContentHandler
    {
        protected override string GetKey()
        {
            return "x-music/midi";
        }
    }
    class MimeAmrWbContentHandler : MimeAudioContentHandler
    {
        protected override string GetKey()
        {
            return "audio/amr-wb";
        }
    }

    class MimeMP4ALATMContentHandler : MimeAudioContentHandler
    {
        protected override string GetKey()
        {
            return "audio/MP4A-LATM";
        }
    }

    class MimeVideoContentHandler : VideoContentHandler
    {
        protected override string GetKey()
        {
            return "MIME/video";
        }

        /// <summary>
        /// Claims EVideo, then copies and, toward the device, offers the Videos location.
        /// </summary>
        public override bool Execute(IFileContentHandler fch)
        {
            return fch.SetContentType(EContentType.EVideo) && base.Execute(fch);
        }
    }
    class MimeVideoMpegContentHandler : MimeVideoContentHandler
    {
        protected override string GetKey()
        {
            return "video/mpeg";
        }
    }
    class MimeVideo3gppContentHandler : MimeVideoContentHandler
    {
        protected override string GetKey()
        {
            return "video/3gpp";
        }
    }
    class MimeVideoQuickTimeContentHandler : MimeVideoContentHandler
    {
        protected override string GetKey()
        {
            return "video/quicktime";
        }
    }

    class MimeVideoMp4ContentHandler : MimeVideoContentHandler
    {
        protected override string GetKey()
        {
            return "video/mp4";
        }
    }

    class MimeApplicationContentHandler : ApplicationContentHandler
    {
        protected override string GetKey()
        {
            return "MIME/application";
        }

        /// <summary>
        /// Claims EApplication and then runs the install handling inherited from
        /// InstallableContentHandler.
        /// </summary>
        public override bool Execute(IFileContentHandler fch)
        {
            return fch.SetContentType(EContentType.EApplication) && base.Execute(fch);
        }
    }
    class MimeApplicationSwfInstallContentHandler : MimeApplicationContentHandler
    {
        protected override string GetKey()
        {
            return "application/x-shockwave-flash";
        }
    }
    class MimeApplicationVndSymbianInstallContentHandler : MimeApplicationContentHandler
    {
        protected override string GetKey()
        {
            return "application/vnd.symbian.install";
        }
    }
    class MimeApplicationXEpocXSisxAppContentHandler : MimeApplicationContentHandler
    {
        protected override string GetKey()
        {
            return "x-epoc/x-sisx-app";
        }
    }

    class MimeApplicationJavaArchiveContentHandler : MimeApplicationContentHandler
    {
        protected override string GetKey()
        {
            return "application/java-archive";
        }
    }
    /// <summary>
    /// Extension plugins first record a MIME type and continue to the MIME-level logic only if none
    /// was set. When a MIME type is already present they return false at once, and ParseContent
    /// moves on to that MIME type's own plugin.
    /// </summary>
    class JpgExtContentHandler : MimeJpgContentHandler
    {
        protected override string GetKey()
        {
            return ".jpg";
        }

        public override bool Execute(IFileContentHandler fch)
        {
            return fch.SetMimeType("image/jpg") && base.Execute(fch);
        }
    }
    class JpegExtContentHandler : MimeJpegContentHandler
    {
        protected override string GetKey()
        {
            return ".jpeg";
        }

        public override bool Execute(IFileContentHandler fch)
        {
            return fch.SetMimeType("image/jpeg") && base.Execute(fch);
        }
    }
    class GifExtContentHandler : MimeGifContentHandler
    {
        protected override string GetKey()
        {
            return ".gif";
        }

        public override bool Execute(IFileContentHandler fch)
        {
            return fch.SetMimeType("image/gif") && base.Execute(fch);
        }
    }

    class BmpExtContentHandler : MimeBmpContentHandler
    {
        protected override string GetKey()
        {
            return ".bmp";
        }

        /// <summary>
        /// For ".bmp" the recorded MIME type is "image/x-ms-bmp", while the inherited behaviour is
        /// that of the "image/bmp" plugin; both lead to the same image handling.
        /// </summary>
        public override bool Execute(IFileContentHandler fch)
        {
            return fch.SetMimeType("image/x-ms-bmp") && base.Execute(fch);
        }
    }

    class PngExtContentHandler : MimePngContentHandler
    {
        protected override string GetKey()
        {
            return ".png";
        }

        public override bool Execute(IFileContentHandler fch)
        {
            return fch.SetMimeType("image/png") && base.Execute(fch);
        }
    }

    class SvgExtContentHandler : MimeSvgContentHandler
    {
        protected override string GetKey()
        {
            return ".svg";
        }

        public override bool Execute(IFileContentHandler fch)
        {
            return fch.SetMimeType("image/svg+xml") && base.Execute(fch);
        }
    }

    class SwfExtContentHandler : MimeApplicationSwfInstallContentHandler
    {
        protected override string GetKey()
        {
            return ".swf";
        }

        public override bool Execute(IFileContentHandler fch)
        {
            return fch.SetMimeType("application/x-shockwave-flash") && base.Execute(fch);
        }
    }

    class SisExtContentHandler : MimeApplicationVndSymbianInstallContentHandler
    {
        protected override string GetKey()
        {
            return ".sis";
        }

        public override bool Execute(IFileContentHandler fch)
        {
            return fch.SetMimeType("application/vnd.symbian.install") && base.Execute(fch);
        }

    }
    class SisxExtContentHandler : MimeApplicationXEpocXSisxAppContentHandler
    {
        protected override string GetKey()
        {
            return ".sisx";
        }

        public override bool Execute(IFileContentHandler fch)
        {
            return fch.SetMimeType("x-epoc/x-sisx-app") && base.Execute(fch);
        }
    }

    class JarExtContentHandler : MimeApplicationJavaArchiveContentHandler
    {
        protected override string GetKey()
        {
            return ".jar";
        }

        public override bool Execute(IFileContentHandler fch)
        {
            return fch.SetMimeType("application/java-archive") && base.Execute(fch);
        }
    }
    /// <summary>
    /// Only offers a MIME type and returns false. ParseContent then looks up that MIME type, if it
    /// was accepted, then the content type string, then "*".
    /// </summary>
    class JadExtContentHandler : BaseFileContentHandlerPlugin
    {
        protected override string GetKey()
        {
            return ".jad";
        }

        public override bool Execute(IFileContentHandler fch)
        {
            fch.SetMimeType("text/vnd.sun.j2me.app-descriptor");
            return false;
        }
    }
    class JavaExtContentHandler : BaseFileContentHandlerPlugin
    {
        protected override string GetKey()
        {
            return ".java";
        }

        /// <summary>
        /// Marks the type EApplication if it was unknown, which makes the string
        /// "ContentType.Application", and returns false. Unless a MIME plugin returns true first,
        /// the application plugin then runs and picks Install for transfers to the device.
        /// </summary>
        public override bool Execute(IFileContentHandler fch)
        {
            fch.SetContentType(EContentType.EApplication);
            return false;
        }
    }
    class Mp3ExtContentHandler : MimeMpegContentHandler
    {
        protected override string GetKey()
        {
            return ".mp3";
        }

        public override bool Execute(IFileContentHandler fch)
        {
            return fch.SetMimeType("audio/x-mpeg") && base.Execute(fch);
        }

    }

    class AacExtContentHandler : MimeMP4ALATMContentHandler
    {
        protected override string GetKey()
        {
            return ".aac";
        }

        /// <summary>
        /// The MIME type recorded for ".aac" is "audio/MP4A-LATM", matching the key of the
        /// inherited MIME plugin, so the file gets the usual audio handling.
        /// </summary>
        public override bool Execute(IFileContentHandler fch)
        {
            return fch.SetMimeType("audio/MP4A-LATM") && base.Execute(fch);
        }

    }

    class WavExtContentHandler : MimeXWavContentHandler
    {
        protected override string GetKey()
        {
            return ".wav";
        }

        public override bool Execute(IFileContentHandler fch)
        {
            return fch.SetMimeType("audio/x-wav") && base.Execute(fch);
        }
    }

    class MidExtContentHandler : MimeXMidiContentHandler
    {
        protected override string GetKey()
        {
            return ".mid";
        }

        public override bool Execute(IFileContentHandler fch)
        {
            return fch.SetMimeType("x-music/midi") && base.Execute(fch);
        }
    }

    class AwbExtContentHandler : MimeAmrWbContentHandler
    {
        protected override string GetKey()
        {
            return ".awb";
        }

        public override bool Execute(IFileContentHandler fch)
        {
            return fch.SetMimeType("audio/amr-wb") && base.Execute(fch);
        }
    }

    /// <summary>
    /// Video extensions follow the same two steps: record the MIME type, claim EVideo, then copy
    /// and, toward the device, offer the Videos location.
    /// </summary>
    class Dot3gpExtContentHandler : MimeVideo3gppContentHandler
    {
        protected override string GetKey()
        {
            return ".3gp";
        }

        public override bool Execute(IFileContentHandler fch)
        {
            return fch.SetMimeType("video/3gpp") && base.Execute(fch);
        }
    }

    class Mp4ExtContentHandler : MimeVideoMp4ContentHandler
    {
        protected override string GetKey()
        {
            return ".mp4";
        }

        public override bool Execute(IFileContentHandler fch)
        {
            return fch.SetMimeType("video/mp4") && base.Execute(fch);
        }
    }

    class MovExtContentHandler : MimeVideoQuickTimeContentHandler
    {
        protected override string GetKey()
        {
            return ".mov";
        }

        public override bool Execute(IFileContentHandler fch)
        {
            return fch.SetMimeType("video/quicktime") && base.Execute(fch);
        }
    }

    class MpegExtContentHandler : MimeVideoMpegContentHandler
    {
        protected override string GetKey()
        {
            return ".mpeg";
        }

        /// <summary>
        /// Like every extension plugin here, this returns false and defers to the MIME lookup when
        /// a MIME type was already set.
        /// </summary>
        public override bool Execute(IFileContentHandler fch)
        {
            return fch.SetMimeType("video/mpeg") && base.Execute(fch);
        }
    }
}
