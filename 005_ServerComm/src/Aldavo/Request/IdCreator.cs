namespace Aldavo.Request
{
    /// <summary>
    /// Static class to return unique ticketIDs
    /// </summary>
    public static class IdCreator
    {
        #region Member Variables

        private static ulong m_createdId = 0;

        #endregion

        #region Functions

        ///<summary>
        /// Returns unique ticketID.
        ///</summary> 
        public static ulong CreateRequestId()
        {
            // Incrementing before returning makes the first ID 1, so 0 means no ID has been
            // created yet.
            m_createdId++;
            return m_createdId;
        }

        #endregion

        #region Properties

        ///<summary>
        /// Returns last used ticketID.
        ///</summary> 
        ///<returns>Last used ticketID</returns>
        public static ulong RequestId
        {
            get
            {
                // Stays 0 until CreateRequestId is first called.
                return m_createdId;
            }
        }

        #endregion
    }
}
