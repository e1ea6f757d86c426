using System;
using Aldavo.Common.DataTypes.Configuration10;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// ApplicationDetails gives clue to client how to, for example, invoke specific action. Defitinion consist
    /// of a file to execute and specific options (to open in specific html view, quiet mode or similar).
    /// The file could be for example MMT - and client application then invokes it with specific command line URL.
    /// </summary>
    [Serializable]
    public class ApplicationDetails
    {
        /// <summary>
        /// Predefined application details for a seamless / shared client side experience.
        /// </summary>
        private Application m_application = new Application();

        /// <summary>
        /// Arguments to pass to the application
        /// </summary>
        private string m_arguments = string.Empty;

        /// <summary>
        /// Path to some relative location
        /// </summary>
        private string m_path = string.Empty;

        /// <summary>
        /// App type recommendation
        /// </summary>
        private string m_timing = string.Empty;

        /// <summary>
        /// Parameters of the application
        /// </summary>
        private System.Collections.Generic.Dictionary<string, Parameter> m_parameters;

        /// <summary>
        /// Predefined application details for a seamless / shared client side experience.
        /// </summary>
        public Application Application
        {
            get
            {
                return m_application;
            }
            set
            {
                m_application = value;
            }
        }

        /// <summary>
        /// Arguments for the file invokcation
        /// </summary>
        public string Arguments
        {
            get
            {
                return m_arguments;
            }
            set
            {
                m_arguments = value;
            }
        }

        /// <summary>
        /// Path to some relative location
        /// </summary>
        public string Path
        {
            get
            {
                return m_path;
            }
            set
            {
                m_path = value;
            }
        }

        /// <summary>
        /// Timing of the whole action (to be done now, to be done after operation, or something)
        /// </summary>
        public string Timing
        {
            get
            {
                return m_timing;
            }
            set
            {
                m_timing = value;
            }
        }

        /// <summary>
        /// Parameters of the application
        /// </summary>
        public System.Collections.Generic.Dictionary<string, Parameter> Parameters
        {
            get
            {
                return m_parameters;
            }
            set
            {
                m_parameters = value;
            }
        }


    }
}
