/*
 * Picks and opens the reader for a skin named by fileName in the application's skins folder. It
 * tries fileName.dll, then fileName_theme.zip, then a shared NSeries.dll when nSeries is true, and
 * finally the default theme's dll. Each OpenArchive result is cast to AldavoError, and any result
 * other than no error throws a plain Exception. Callers therefore get either an opened reader or
 * an exception, never null.
 */
using System;
using Common;
using System.IO;
using AldavoError = Aldavo.Common.AldavoError;

namespace JalroTor.SkinLoading
{
    public class SkinReaderFactory
    {
        public static ISkinReader GetReader(ISettings settings, string fileName, string themeName)
        {
            string skinFolder = Path.Combine(settings.ApplicationFolder, "skins");
            string skinPath = Path.Combine(skinFolder, fileName);
            ISkinReader reader = null;

            bool nSeries = fileName.StartsWith("NokiaN");


            if (File.Exists(skinPath + ".dll"))
            {
                reader = new DllReader();

                string skinName = themeName;

                // A null or empty theme falls back to settings.DefaultTheme for the dll archive;
                // the zip branch below passes themeName as given.
                if (skinName == null || string.Empty.Equals(skinName))
                    skinName = settings.DefaultTheme;

                AldavoError error = (AldavoError)reader.OpenArchive(skinPath + ".dll", skinName);
                if (error != AldavoError.ALDAVO_NO_ERROR)
                {
                    throw new Exception("Unable to open dll resource archive.");
                }
            }
            else if (File.Exists(skinPath + "_theme.zip"))
            {
                reader = new ZipSkinReader();

                AldavoError error = (AldavoError)reader.OpenArchive(skinPath + "_theme.zip", themeName);
                if (error != AldavoError.ALDAVO_NO_ERROR)
                {
                    throw new Exception("Unable to open zip resource archive.");
                }
            }
            else if (nSeries)
            {
                reader = new DllReader();
                // Skins with that prefix and no archive of their own share NSeries.dll; if it
                // fails to open, the same reader retries with the default theme's dll before
                // throwing.
                AldavoError error = (AldavoError)reader.OpenArchive(Path.Combine(skinFolder, "NSeries.dll"), "NSeries");

                if (error != AldavoError.ALDAVO_NO_ERROR)
                {
                    error = (AldavoError)reader.OpenArchive(Path.Combine(skinFolder, settings.DefaultTheme + ".dll"), settings.DefaultTheme);
                }

                if (error != AldavoError.ALDAVO_NO_ERROR)
                {
                    throw new Exception("Unable to open dll resource archive.");
                }
            }
            else
            {
                reader = new DllReader();
                // Any other skin without a matching archive falls back to the default theme's dll.
                AldavoError error = (AldavoError)reader.OpenArchive(Path.Combine(skinFolder, settings.DefaultTheme + ".dll"), settings.DefaultTheme);
                if (error != AldavoError.ALDAVO_NO_ERROR)
                    throw new Exception("Unable to open dll resource archive.");
            }

            return reader;
        }
    }
}
