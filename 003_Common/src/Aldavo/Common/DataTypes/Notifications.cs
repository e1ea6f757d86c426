using System;

namespace Aldavo.Common.DataTypes
{
    /// <summary>
    /// Ways a notification can be shown to the user.
    /// </summary>
    [Flags]
    public enum NotificationForum : ulong
    {
        Panel = 1,
        MessageBox = 2,
        YesNoMessageBox = 4,
        MessageBoxWithAction = 8,

        // Names used by the engine (002)
        NAND = Panel | MessageBox,  // in the notifications list and in a message box
        Auto = Panel,

        // Names used by ServerComm (005)
        MODAL = MessageBox,
        Modal = MessageBox,
        NOTIFICATION = Panel,
        General = Panel,
        YESNO = YesNoMessageBox,

        // Names used by the UI (004)
        NOTIFICATION_FORUM_NONE = 0,
        ENotificationsList = Panel,
        NOTIFICATION_FORUM_DOWNLOADS = Panel,
        EErrorMessageBox = MessageBox,
        NOTIFICATION_FORUM_ERROR = MessageBox,
        EConfirmationDlg = YesNoMessageBox,
        EMessageDlg = MessageBoxWithAction
    }

    /// <summary>
    /// Severity of a notification message.
    /// </summary>
    public enum NotificationMessageType
    {
        Information = 0,
        Notification = 1,
        Warning = 2,
        Error = 3,
        Debug = 4,

        // Names used by ServerComm (005)
        INFORMATIONAL = Information,
        WARNING = Warning,

        // Names used by the UI (004)
        EInformation = Information,
        NOTIFICATION_INFORMATIVE = Information,
        Message = Information,
        ECheckUpdates = Notification,
        ETaskbar = Notification,
        NOTIFICATION_ERROR = Error
    }
}
