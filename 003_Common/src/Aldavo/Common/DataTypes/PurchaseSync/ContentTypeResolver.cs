using System;

namespace Aldavo.Common.DataTypes.PurchaseSync
{
    /// <summary>
    /// Resolves and maps purpose value to different representations.
    /// </summary>
    public class ContentTypeResolver
    {
        /// <summary>
        /// Purposes of items. Matches with the enumeration defined in 
        /// the DRM Service documentation.
        /// </summary>
        public enum EItemPurpose : ulong
        {
            /// <summary>Content of unknown type / other</summary>
            EUnknown = 1,

            /// <summary>Content is ringtone</summary>
            ERingtone = 2,

            /// <summary>Content is wallpaper</summary>
            EWallpaper = 4,

            /// <summary>Content is music</summary>
            EMusic = 8,

            /// <summary>Content is application</summary>
            EApplication = 16,

            /// <summary>Content is theme</summary>
            ETheme = 32,

            /// <summary>Content is html-page</summary>
            EHtmlPage = 64,

            /// <summary>Content is video</summary>
            EVideo = 128,

            /// <summary>Content is game</summary>
            EGame = 256,

            /// <summary>Content is screensaver</summary>
            EScreensaver = 512,

            /// <summary>Content is stream</summary>
            EStream = 1024
        };

        /// <summary>
        /// Localization keys returned by GetContentType and accepted by
        /// GetContentValueFromLocalizationID. The plain names below are what GetContentValue
        /// accepts.
        /// </summary>
        private const string LocContentUnknown      = "ContentType.Other";
        private const string LocContentRingtone     = "ContentType.Ringtone";
        private const string LocContentWallpaper    = "ContentType.Wallpaper";
        private const string LocContentMusic        = "ContentType.Music";
        private const string LocContentApplication  = "ContentType.Application";
        private const string LocContentTheme        = "ContentType.Theme";
        private const string LocContentHtml         = "ContentType.Html";
        private const string LocContentVideo        = "ContentType.Video";
        private const string LocContentScreensaver  = "ContentType.Screensaver";
        private const string LocContentImage = "ContentType.Image";
        private const string LocContentGame = "ContentType.Game";

        private const string ContentUnknown = "unknown";
        private const string ContentRingtone = "ringtone";
        private const string ContentWallpaper = "wallpaper";
        private const string ContentMusic = "music";
        private const string ContentApplication = "application";
        private const string ContentTheme = "theme";
        private const string ContentHtml = "html-page";
        private const string ContentVideo = "video";
        private const string ContentGame = "game";
        private const string ContentScreensaver = "screensaver";
        private const string ContentStream = "stream";


        /// <summary>
        /// Returns content type value which matches with requested purpose.
        /// </summary>
        /// <param name="purposeValue">Purpose value</param>
        /// <returns>Content type value, or empty string if purpose value not found</returns>
        public string GetContentType(int purposeValue)
        {
            // Stays empty when none of the bits 1 to 1024 is set, e.g. for 0 or 2048.
            string retVal = "";

            // The cast keeps the bit pattern, so a negative value such as -1 sets every bit tested
            // below.
            uint temp = (uint)purposeValue; // Cast the value so it can be compared with & operator


            // The tests run from the low bit to the high bit and each match overwrites retVal, so
            // the highest set bit wins: 6 (ringtone and wallpaper) gives LocContentWallpaper.
            if ((1 & temp) == 1)
                retVal = LocContentUnknown;

            if ((2 & temp) == 2)
                retVal = LocContentRingtone;

            if ((4 & temp) == 4)
                retVal = LocContentWallpaper;

            if ((8 & temp) == 8)
                retVal = LocContentMusic;

            if ((16 & temp) == 16)
                retVal = LocContentApplication;

            if ((32 & temp) == 32)
                retVal = LocContentTheme;

            if ((64 & temp) == 64)
                retVal = LocContentHtml;

            if ((128 & temp) == 128)
                retVal = LocContentVideo;

            if ((256 & temp) == 256)
                retVal = LocContentGame;

            if ((512 & temp) == 512)
                retVal = LocContentScreensaver;

            // Bit 1024 yields the same key as bit 1, so converting the result back with
            // GetContentValueFromLocalizationID gives 1.
            if ((1024 & temp) == 1024)
                retVal = LocContentUnknown;

            return retVal;
        }

        /// <summary>
        /// Returns an int which indicates the content type.
        /// </summary>
        /// <param name="purposeStr">Content type description (not a localization name!).</param>
        /// <returns>an int which indicates the content type, 0 if not found.</returns>
        public int GetContentValue(string purposeStr)
        {
            // Stays 0 when nothing matches. purposeStr must not be null, since Equals is called on
            // it. The compare is ordinal and case-sensitive, so "Music" gives 0.
            uint retVal = 0;

            // Each name equals at most one constant, so the order of these tests does not change
            // the result. The values are the EItemPurpose bits.
            if (purposeStr.Equals(ContentUnknown))
                retVal = 1;

            if (purposeStr.Equals(ContentRingtone))
                retVal = 2;

            if (purposeStr.Equals(ContentWallpaper))
                retVal = 4;

            if (purposeStr.Equals(ContentMusic))
                retVal = 8;

            if (purposeStr.Equals(ContentApplication))
                retVal = 16;

            if (purposeStr.Equals(ContentTheme))
                retVal = 32;

            if (purposeStr.Equals(ContentHtml))
                retVal = 64;

            if (purposeStr.Equals(ContentVideo))
                retVal = 128;

            if (purposeStr.Equals(ContentGame))
                retVal = 256;

            if (purposeStr.Equals(ContentScreensaver))
                retVal = 512;

            if (purposeStr.Equals(ContentStream))
                retVal = 1024;

            return (int)retVal;
        }

        /// <summary>
        /// Returns an int which indicates the content type ID.
        /// </summary>
        /// <param name="locID">Content type localization ID.</param>
        /// <returns>an int which indicates the content type, 0 if not found.</returns>
        public int GetContentValueFromLocalizationID(string locID)
        {
            // Same rules as GetContentValue: locID must not be null, matching is exact and
            // ordinal, and the result is 0 when no key matches.
            uint retVal = 0;

            if (locID.Equals(LocContentUnknown))
                retVal = 1;

            if (locID.Equals(LocContentRingtone))
                retVal = 2;

            if (locID.Equals(LocContentWallpaper))
                retVal = 4;

            if (locID.Equals(LocContentMusic))
                retVal = 8;

            if (locID.Equals(LocContentApplication))
                retVal = 16;

            if (locID.Equals(LocContentTheme))
                retVal = 32;

            if (locID.Equals(LocContentHtml))
                retVal = 64;

            if (locID.Equals(LocContentVideo))
                retVal = 128;

            if (locID.Equals(LocContentGame))
                retVal = 256;

            if (locID.Equals(LocContentScreensaver))
                retVal = 512;

            return (int)retVal;
        }
    }
}
