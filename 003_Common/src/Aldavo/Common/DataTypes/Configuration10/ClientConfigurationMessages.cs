using System;
using System.Collections.Generic;
using Aldavo.Common.DataTypes.Preminet20;

namespace Aldavo.Common.DataTypes.Configuration10
{
  /// <summary>
  /// A containers to hold messages for client usage from within pcclient configuration.
  /// Queries are client oriented operations executed synchronously before a parent operation.
  /// </summary>
  [Serializable]
  public class QueryRequest  : Query
  {
    /// <summary>
    /// Signals client to shows specific response was selected (can be used to close any resource for example to make the actual file operation succesful). Default is false.
    /// </summary>
    private bool m_force;
    /// <summary>
    /// A list of query elements
    /// </summary>
    private Dictionary<string, QueryElement> m_queryElement = new Dictionary<string, QueryElement>();
   
    /// <summary>
    /// Client will send query results back using this uri
    /// </summary>
    private string m_responseUri = String.Empty;

    /// This is body text (simple plain text supporting new line characters)
    private LocalizedString m_bodyText;


    /// This is description of the query
    private LocalizedString m_description;


    /// This is help text of the item
    private LocalizedString m_helpText;

    /// <summary>
    /// Title of the query
    /// </summary>
    private LocalizedString m_title;

    #region Public Properties

    /// <summary>
    /// Signals client to show specific response was selected (can be used to close any resource for example to make the actual file operation succesful). Default is false.
    /// </summary>
    public bool Force
    {
      // Defaults to false. QueryWrapper does not carry this flag into the QueryResponse it builds.
      get { return m_force; }
      set { m_force = value; }
    }

    /// <summary>
    /// A List of query elements
    /// </summary>
    public Dictionary<string, QueryElement> QueryElement
    {
        // Starts as an empty dictionary, but the setter accepts null, and a null here makes
        // QueryWrapper throw NullReferenceException when it walks the elements.
        get { return m_queryElement; }
        set { m_queryElement = value; }
    }

    /// <summary>
    /// Client will send the query results back using this uri
    /// </summary>
    public string ResponseUri
    {
        // Empty string by default; it is null only if a caller assigns null.
        get { return m_responseUri; }
        set { m_responseUri = value; }
    }

    /// <summary>
    /// Localized bodytext (supporting new lines)
    /// </summary>   
    public LocalizedString	BodyText
    {
        // BodyText, Description, HelpText and Title all start null, so readers must check them
        // before use.
        get { return this.m_bodyText; }
        set { this.m_bodyText = value; }
    }
    
    /// <summary>
    /// Localized description
    /// </summary>   
    public LocalizedString	Description
    {
        get { return this.m_description; }
        set { this.m_description = value; }
    }
    
    /// <summary>
    /// Localized help text
    /// </summary>   
    public LocalizedString HelpText
    {
        get { return this.m_helpText; }
        set { this.m_helpText = value; }
    }

    /// <summary>
    /// Query Title
    /// </summary>
    public LocalizedString	Title
    {
      get { return this.m_title; }
      set { this.m_title = value; }
    }

    #endregion
  }
}
