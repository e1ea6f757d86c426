namespace Common
{
    /// <summary>
    /// this interfaces provides cancel functionality
    /// </summary>
    public interface ICancel
    {
        /// <summary>
        /// Cancel the current operation and give control back to the caller.
        /// </summary>
        void CancelOperation();

        /// <summary>
        /// BaseFileTransferInfo records this call in a flag separate from the one CancelOperation
        /// sets.
        /// </summary>
        void CancelOperationInterrupted();
    }
}
