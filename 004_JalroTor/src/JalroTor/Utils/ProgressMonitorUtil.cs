using System;
using System.Windows.Forms;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.Queueing;
using Common;

namespace JalroTor.Utils
{
    public static class ProgressMonitorUtil
    {
        #region Delegates

        public delegate void ComposeDownloadCompletedNotifyMessage(
            NotificationMessage msg, object sender, uint status, string fileName);
        public delegate void ComposeCustomActionOnDownloadComplete(
            out CommandItem cmdItem, Control ctrl, object sender, uint status, string fileName);

        #endregion

        #region Methods

        public static bool CheckInvokeRequiredOnProgressChangedCallback(
            Control ctrl, ProgressChangedHandler method, object sender, int progressPercentage, object additionalData)
        {
            if (ctrl == null || ctrl.InvokeRequired == false)
            {
                return false;
            }

            try
            {
                ctrl.Invoke(method, new object[] { sender, progressPercentage, additionalData });
            }
            catch (Exception)
            {
            }
            return true;
        }

        public static bool CheckInvokeRequiredOnMonitorProcessCompletedCallback(
            Control ctrl, ProgressCompletedHandler method, object sender, uint status, string fileName)
        {
            if (ctrl == null || ctrl.InvokeRequired == false)
            {
                return false;
            }

            try
            {
                ctrl.Invoke(method, new object[] { sender, status, fileName });
            }
            catch (Exception)
            {
            }
            finally
            {
                // always remove the subscribed delegate again, after we made the synchronous call
                // because after this it will be removed anyway (one-shot)
                (sender as IProgressMonitor).RemoveProgressCompletedListener(method);
            }
            return true;
        }

        public static void HandleOnMonitorProcessCompletedCallback(Control ctrl, ComposeDownloadCompletedNotifyMessage composeMessageMethod, ComposeCustomActionOnDownloadComplete composeCustomAction, object sender, uint status, string fileName)
        {
            // compose message
            NotificationMessage msg = new NotificationMessage();
            composeMessageMethod(msg, sender, status, fileName);

            // enqueue download complete message
            CommandItem cmdItemMsg = new CommandItem(ECommandNumber.SHOW_MESSAGE_NOTIFICATION_COMMAND);
            cmdItemMsg.Object = msg;

            // do nesessairy stuff to the message (e.g. compose action for click on message)
            CommandItem commandItem = null;
            if (composeCustomAction != null)
            {
                composeCustomAction.Invoke(out commandItem, ctrl, sender, status, fileName);
            }
            msg.CommandItem = commandItem;

            (ctrl as MainForm).EnqueueCommand(cmdItemMsg);
        }

        #endregion
    }
}
