/*
 * An entity with the display data shared by catalog items: namespace, name, description, hidden
 * and parental-control flags, icon, disclaimer, targets and action name. DataEntity extends it
 * with commerce data. The strings start empty and the flags start false. The object-valued
 * properties are plain fields, null until assigned, unlike the created-on-read properties of
 * DataEntity.
 */
using System;
using System.Collections.Generic;
using Aldavo.Common.DataTypes.Configuration10;

namespace Aldavo.Common.DataTypes.Preminet20
{
    [Serializable]
    public class LocalEntity : Entity
    {
        #region Members
        private string m_namespace = String.Empty;
        /// <summary>
        /// Both flags default to false; nothing here enforces any relationship between them.
        /// </summary>
        bool m_hidden = false;
        bool m_parentalControl = false;
        private string m_name = String.Empty;
        private string m_description = String.Empty;
        /// <summary>
        /// Icon, Disclaimer, Targets and ActionName have no initializer, so callers must check them
        /// for null.
        /// </summary>
        private Icon m_icon;
        private ServerMessage m_disclaimer;
        private Dictionary<string, Target> m_targets;
        private LocalizedString m_actionName;
        #endregion

        public LocalizedString ActionName
        {
            get { return m_actionName; }
            set { m_actionName = value; }
        }

        public Dictionary<string, Target> Targets
        {
            get { return m_targets; }
            set { m_targets = value; }
        }

        public ServerMessage Disclaimer
        {
            get { return m_disclaimer; }
            set { m_disclaimer = value; }
        }

        public string Namespace
        {
            get { return m_namespace; }
            set { m_namespace = value; }
        }

        public bool Hidden
        {
            get { return m_hidden; }
            set { m_hidden = value; }
        }

        public bool ParentalControl
        {
            get { return m_parentalControl; }
            set { m_parentalControl = value; }
        }

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public string Description
        {
            get { return m_description; }
            set { m_description = value; }
        }

        public Icon Icon
        {
            get { return m_icon; }
            set { m_icon = value; }
        }
    }
}
