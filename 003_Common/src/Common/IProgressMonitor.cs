using System;

namespace Common
{
    /// <summary>
    /// this interface provides a callback mechanism to inform a client about the progress of an operation
    /// </summary>
    public interface IProgressMonitor:ICancel
    {
        bool Silent
        {
            get;
            set;
        }

        /// <summary>
        /// Read-only, unlike Silent. Implementations fix whether a transfer can be monitored.
        /// </summary>
        bool Monitorable
        {
            get;
        }

        /// <summary>
        /// Should stay stable so listeners can match events to the same operation.
        /// </summary>
        String Identifier
        {
            get;
        }

        String Name
        {
            get;
        }

        String Size
        {
            get;
        }

        String ActionDescription
        {
            get;
        }

        void AddProgressChangedListener(ProgressChangedHandler progressHandler);
        void RemoveProgressChangedListener(ProgressChangedHandler progressHandler);

        void AddProgressCompletedListener(ProgressCompletedHandler progressHandler);
        void RemoveProgressCompletedListener(ProgressCompletedHandler progressHandler);

        
    }
}
