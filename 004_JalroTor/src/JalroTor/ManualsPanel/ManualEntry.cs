/*
 * Holds one manual's metadata, its icon, and its versions keyed by version number, and derives the
 * current and latest version from them. AddVersion links each VersionData back to this entry
 * through its Document property and rejects a number that is already present. SetIconData keeps
 * the base64 text and decodes it into the Bitmap exposed by Icon.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;

#pragma warning disable 1591 // XML-kommentarer saknas

namespace JalroTor.ManualsPanel
{
public class ManualEntry
{
    private ManualHistory m_history;
    private Bitmap m_icon;
    private string m_id = string.Empty;
    private string m_name = string.Empty;
    private string m_description = string.Empty;
    private string m_iconData = string.Empty;
    /// <summary>
    /// -1 means no downloaded version has been found yet; CurrentVersion fills this in lazily.
    /// </summary>
    private int m_currentVersion = -1;
    private Dictionary<int, VersionData> m_versions = new Dictionary<int, VersionData>();

    public ManualHistory History
    {
        get{
            return m_history;
        }
        set{
            m_history = value;
        }
    }
    public Dictionary<int, VersionData> Versions
    {
        get{
            return m_versions;
        }
    }
    public Bitmap Icon
    {
        get{
            return m_icon;
        }
    }
    public string Description
    {
        get{
            return m_description;
        }
        set{
            m_description = value;
        }
    }
    public string Name
    {
        get{
            return m_name;
        }
        set{
            m_name = value;
        }
    }
    public string Id
    {
        get{
            return m_id;
        }
        set{
            m_id = value;
        }
    }

    public void SetIconData(string iconData)
    {
        // A null argument is ignored and leaves both the text and the icon as they were; an empty
        // string clears the icon.
        if (iconData == null)
        {
            return;
        }
        m_iconData = iconData;
        if (m_iconData.Equals(string.Empty))
        {
            m_icon = null;
            return;
        }
        MemoryStream mem = null;
        byte[] data = null;
        try
        {
            // Invalid base64 or image data throws here and is caught below, which leaves m_icon
            // unchanged.
            data= Convert.FromBase64String(iconData);
#pragma warning disable 0168
            mem = new MemoryStream(data);
            m_icon = new Bitmap(mem);
        }
        catch (Exception e1)
        {
        }
    }
    public string GetIconData()
    {
        return m_iconData;
    }

    public int CurrentVersion
    {
        get
        {
            // Picks the highest key whose version is downloaded: keys 1, 2 and 3 with only 1 and 2
            // downloaded give 2. Once a value is found it is kept and returned on later calls. If
            // no version is downloaded, the result stays -1 and the scan repeats on each call.
            if (-1 == m_currentVersion)
            {
                foreach (KeyValuePair<int, VersionData> pair in m_versions)
                {
                    if (pair.Value.Downloaded && pair.Key > m_currentVersion)
                    {
                        m_currentVersion = pair.Key;
                    }
                }
            }
            return m_currentVersion;
        }
    }
    public int LatestVersion
    {
        get
        {
            // Returns the highest Version among all entries, downloaded or not, or -1 when there
            // are none.
            int result = -1;
            foreach (KeyValuePair<int, VersionData> pair in m_versions)
            {
                if (pair.Value.Version > result)
                {
                    result = pair.Value.Version;
                }
            }
            return result;
        }
    }

    public bool AddVersion(VersionData version)
    {
        // Versions are keyed by version.Version, so a second VersionData with the same number
        // returns false and leaves both the dictionary and its Document untouched.
        if (m_versions.ContainsKey(version.Version))
        {
            return false;
        }
        m_versions.Add(version.Version, version);
        version.Document = this;
        return true;
    }
}
}
