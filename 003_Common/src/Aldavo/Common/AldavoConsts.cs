/*
 * Holds application-wide settings as constants: queue limits, folder and file names, theme and
 * language defaults, and a configuration address with its provisioning value.
 */
namespace Aldavo.Common
{
	/// <summary>
	/// This is a container class for holding various specific constant string values..
	/// </summary>
	public class AldavoConsts
	{
		/// <summary>
		/// A const value is copied into each calling assembly when that assembly is compiled, so
		/// changing it needs those callers rebuilt.
		/// </summary>
		public const int QueueItemLimit = 20;

		public const int QueueNotificationLimit = 300;

		public const string Company = "Nokia";

		public const string ApplicationName = "Nokia Download!";

        public const string DownloadedFolder = "Downloaded";

        public const string GuidesAndManualsFolder = "Guides and Manuals";
		
		public const string SettingsFileName = "Settings.xml";

		/// <summary>
		/// Static readonly is read at run time, so callers see a changed value without being
		/// recompiled.
		/// </summary>
		public static readonly string MasterUri = "https://config.catalogservice.example";

		public static readonly string Provisioning = "pcClient";

		public const string DefaultTheme = "Classic";

		public const string NSeriesTheme = "NSeries";

		public const string DefaultLanguage = "en-UK";

		public const string HelpFileName = "Download_For_PC";
	}
}
