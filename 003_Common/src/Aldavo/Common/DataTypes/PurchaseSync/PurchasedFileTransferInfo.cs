/*
 * Describes a file transfer that inherits all transfer settings, progress events and cancel flags
 * from BaseFileTransferInfo and adds one string, PurchaseHistoryKey, which starts empty.
 */
using System;
using Aldavo.Common.DataTypes;

namespace Aldavo.Common.DataTypes.PurchaseSync
{
    public class PurchasedFileTransferInfo : BaseFileTransferInfo
    {
        #region Private members

        private string m_purchaseHistoryKey = string.Empty;

        #endregion

        #region Constructors

        public PurchasedFileTransferInfo()
        {

        }


        #endregion

        #region Public members
        public String PurchaseHistoryKey
        {
            get { return this.m_purchaseHistoryKey; }
            set { this.m_purchaseHistoryKey = value; }
        }
        #endregion

    }
}
