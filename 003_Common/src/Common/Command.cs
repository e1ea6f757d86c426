using System;
using Aldavo.Common.DataTypes;

namespace Common
{
    /// <summary>
    /// callback that is fired if the task is completed
    /// </summary>
    /// <param name="result"></param>
    public delegate void DownloadCompletedHandler(object sender, Byte[] result, Object userData);

    public enum EDownloadStatus : int
    {
        OK,
        Cancelled,
        Failed,
        PostProcessFailed,
        NotStarted,
        Started,
        Interrupted,
        RenameFailure,
        DownloadCompleted = OK,

        // Names used by the UI (004)
        EStatusCompleted = OK,
        EStatusCancelled = Cancelled,
        EStatusFailed = Failed,
        EStatusLostNetwork = Interrupted
    }

}
