using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Amount is held as text, not a number. It starts empty and Home starts false.
    /// </summary>
    [Serializable]
    public class UpLevel
    {
        #region members
        string m_amount = String.Empty;
        bool m_home = false;
        #endregion

        public string Amount
        {
            get { return m_amount; }
            set { m_amount = value; }
        }

        public bool Home
        {
            get { return m_home; }
            set { m_home = value; }
        }
    }
}
