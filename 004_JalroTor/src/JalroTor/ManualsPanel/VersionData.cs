/*
 * Carries the data of one version of a manual: its number, timestamp, document URI and name,
 * whether it has been downloaded, and the ManualEntry it belongs to. ManualEntry.AddVersion sets
 * Document and keys the version by its Version value, and ManualEntry.CurrentVersion reads
 * Downloaded.
 */
using System;

#pragma warning disable 1591 // XML-kommentarer saknas

namespace JalroTor.ManualsPanel
{
public class VersionData
{
    private ManualEntry m_document;
    private int m_version;
    private bool m_downloaded;

    private string m_timestamp = string.Empty;
    private string m_documentUri = string.Empty;
    private string m_documentName = string.Empty;

    public string DocumentName
    {
        get
        {
            return m_documentName;
        }
        set
        {
            m_documentName = value;
        }
    }
    public ManualEntry Document
    {
        get
        {
            return m_document;
        }
        set
        {
            m_document = value;
        }
    }
    public string DocumentUri
    {
        get
        {
            return m_documentUri;
        }
        set
        {
            m_documentUri = value;
        }
    }
    public bool Downloaded
    {
        get
        {
            return m_downloaded;
        }
        set
        {
            m_downloaded = value;
        }
    }
    public string Timestamp
    {
        get
        {
            return m_timestamp;
        }
        set
        {
            m_timestamp = value;
        }
    }
    /// <summary>
    /// ManualEntry uses this value as the dictionary key, so changing it after AddVersion leaves
    /// the old key in place.
    /// </summary>
    public int Version
    {
        get
        {
            return m_version;
        }
        set
        {
            m_version = value;
        }
    }
}
}
