using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Predefined application of ApplicationDetails, named by the server's "application" attribute.
    /// </summary>
    [Serializable]
    public class Application
    {
        private string m_name = String.Empty;

        /// <summary>
        /// Name of the application.
        /// </summary>
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public static implicit operator Application(string name)
        {
            Application application = new Application();
            application.Name = name;
            return application;
        }

        public override string ToString()
        {
            return m_name;
        }
    }
}
