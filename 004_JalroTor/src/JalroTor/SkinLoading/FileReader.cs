using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
using Aldavo.Common;

namespace JalroTor.SkinLoading
{
    /// <summary>
    /// Reads skin resources from a folder in the file system
    /// </summary>
    public class FileReader : ISkinReader
    {
        #region Private members

        private string m_archivePath;

        private Dictionary<string, Color> m_colorDefinitions;        

        #endregion

        public uint OpenArchive(string ArchievePath, string themeName)
        {
            m_archivePath = ArchievePath;
            return (uint)AldavoError.ENoError;
        }

        public uint CloseArchive()
        {
            //Nothing to do for Classic skinning type
            return (uint)AldavoError.ENoError;
        }

        public object GetObject(string resourceID)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Reads the color definitions to the memory from the external file system.
        /// Colors are defined in the XML file which filename is colors.xml. Each 
        /// color definition element consist red, green, blue definitions.
        /// </summary>
        /// <param name="reader">An Xml reader, which provides XMLReader capabilities</param> 
        /// <returns>True if color definitions were succesfully read, False if read has some problems.</returns>
        private bool ReadColorDefinition(XmlReader reader)
        {
            bool retValue = false;
            if (!reader.Name.Equals("color"))
            {
                // error unknown definitions
                return false;
            }

            try
            {
                if (reader.HasAttributes)
                {
                    string name = string.Empty;
                    int alpha = 255;
                    int red = 255;
                    int green = 255;
                    int blue = 255;

                    if (reader.MoveToAttribute("name"))
                    {
                        name = reader.Value;
                    }
                    if (reader.MoveToAttribute("red"))
                    {
                        red = Int32.Parse(reader.Value);
                    }
                    if (reader.MoveToAttribute("green"))
                    {
                        green = Int32.Parse(reader.Value);
                    }
                    if (reader.MoveToAttribute("blue"))
                    {
                        blue = Int32.Parse(reader.Value);
                    }
                    if (reader.MoveToAttribute("alpha"))
                    {
                        alpha = Int32.Parse(reader.Value);
                    }
                    if (!name.Equals(string.Empty))
                    {
                        // add color definition to the cache
                        m_colorDefinitions.Add(name, Color.FromArgb(alpha, red, green, blue));
                    }
                    // move back to the element node.
                    reader.MoveToElement();
                }

                if (reader.IsEmptyElement)
                {
                    reader.Read();
                }
                else
                {
                    reader.Skip();
                }

                retValue = true;
            }
            catch (XmlException)
            {
                // do nothing
            }

            return retValue;

        }

        public Color GetColor(string resourceId)
        {
            // load color definitions once when needed
            if (m_colorDefinitions == null)
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.CloseInput = true;
                settings.ConformanceLevel = ConformanceLevel.Document;
                settings.IgnoreProcessingInstructions = true;
                settings.IgnoreWhitespace = true;
                
                FileStream fs = new FileStream(Path.Combine(m_archivePath, "colors.xml"), FileMode.Open, FileAccess.Read);
                
                using(XmlReader reader = XmlReader.Create(fs, settings))
                {
                    m_colorDefinitions = new Dictionary<string, Color>();
                    reader.MoveToContent();
                    reader.ReadStartElement("colors");

                    // read all color definitions.
                    while (ReadColorDefinition(reader) == true)
                        ;

                    reader.ReadEndElement();
                    reader.Close();
                }
            }

            return m_colorDefinitions[resourceId];
        }

        public Bitmap GetBitmap(string resourceID)
        {
            return new Bitmap(Path.Combine(m_archivePath, resourceID + ".png"));
        }
    }
}
