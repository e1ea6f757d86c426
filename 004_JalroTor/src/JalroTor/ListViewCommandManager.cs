/*
 * Builds the command items behind list row buttons. Each item carries the row key in Object2 and a
 * localized button caption in Object. Create allocates the item in a shared field and dispatches
 * on the command number to a helper that fills in the caption. The helpers only work when called
 * from Create after that field is set.
 */
using System;
using Aldavo.Common.Queueing;
using System.Windows.Forms;
using Common;

namespace JalroTor
{
    /// <summary>
    /// This class is implemented in order to help to create
    /// command items that are different in various ListViews.
    ///
    /// For example "Download again" and "Delete" are different commands
    /// and thus have different texts.
    /// </summary>
    public class ListViewCommandManager
    {
        private readonly LocalizationProvider localizationProvider;

        /// <summary>
        /// Holds the item being built by the current Create call; each call replaces it.
        /// </summary>
        private CommandItem currentCommandItem;

        public ListViewCommandManager(LocalizationProvider aLocalizationProvider)
        {
            localizationProvider = aLocalizationProvider;
        }

        public CommandItem Create(ECommandNumber aCommandNumber, string aKey)
        {
            currentCommandItem = new CommandItem(aCommandNumber);
            // The row key goes in Object2, keeping Object free for the caption.
            currentCommandItem.Object2 = (object)aKey;

            switch (aCommandNumber)
            {
                case ECommandNumber.EManageCmd:
                    CreateManageCmd();
                    break;

                case ECommandNumber.EDownloadAgainCmd:
                    CreateDownloadAgainCmd();
                    break;

                case ECommandNumber.EClearNotificationFlagCmd:
                    CreateClearNotificationFlagCmd();
                    break;

                case ECommandNumber.ERunCommandLineCmd:
                    CreateRunCommandLineCmd();
                    break;

                case ECommandNumber.EDeletePCFileCmd:
                    CreateDeletePCFileCmd();
                    break;

                default:
                    // Any other command number returns null rather than an item without a caption,
                    // so callers must handle null.
                    currentCommandItem = null;
                    break;
            }

            return currentCommandItem;
        }

        /// <summary>
        /// Each helper picks the string key for its command and stores the localized text as the
        /// item's caption.
        /// </summary>
        private void CreateManageCmd()
        {
            currentCommandItem.Object = (object)
                localizationProvider.GetString("MyDownloadsPanel.Button.Manage");
        }

        private void CreateDownloadAgainCmd()
        {
            currentCommandItem.Object = (object)
                localizationProvider.GetString("MyDownloadsPanel.Button.DownloadAgain");
        }

        private void CreateClearNotificationFlagCmd()
        {
            currentCommandItem.Object = (object)
                localizationProvider.GetString("MyDownloadsPanel.Notifications.Remove");
        }

        private void CreateRunCommandLineCmd()
        {

            currentCommandItem.Object = (object)
                localizationProvider.GetString("MyDownloadsPanel.Button.Install");
        }


        private void CreateDeletePCFileCmd()
        {
            currentCommandItem.Object = (object)
                localizationProvider.GetString("MyDownloadsPanel.Button.Delete");
        }
    }
}
