/*
 * Gathers string keys for content types and for memory locations in one sealed class that nothing
 * can inherit from.
 */
namespace Aldavo.Common
{
  public sealed class LocContentStr
  {
    /// <summary>
    /// These constants share the "ContentType." prefix, and the unknown case maps to
    /// "ContentType.Other" rather than to a key of its own.
    /// </summary>
    public const string LocContentUnknown    = "ContentType.Other";
    public const string LocContentRingtone   = "ContentType.Ringtone";
    public const string LocContentWallpaper  = "ContentType.Wallpaper";
    public const string LocContentMusic      = "ContentType.Music";
    public const string LocContentApplication = "ContentType.Application";
    public const string LocContentTheme      = "ContentType.Theme";
    public const string LocContentHtml       = "ContentType.Html";
    public const string LocContentVideo      = "ContentType.Video";
    public const string LocContentScreensaver = "ContentType.Screensaver";
    public const string LocContentImage      = "ContentType.Image";
    public const string LocContentGame      = "ContentType.Game";

    /// <summary>
    /// Each static readonly value equals its field name. Because the value is read at run time, it
    /// can change without rebuilding callers, which const values would need.
    /// </summary>
    public static readonly string Videos = "Videos";
    public static readonly string Images = "Images";
    public static readonly string Others = "Others";
    public static readonly string Sounds = "Sounds";
    public static readonly string Applications = "Applications";
    public static readonly string DigitalSounds = "DigitalSounds";
    public static readonly string SimpleSounds = "SimpleSounds";
    public static readonly string PhoneMemoryRoot = "PhoneMemoryRoot";
    public static readonly string Games = "Games";
    public static readonly string MemoryCardRoot = "MemoryCardRoot";
	public static readonly string HardDriveRoot = "HardDriveRoot";
  }
}
