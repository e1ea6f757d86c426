using System;
using System.IO;
using System.Resources;
using System.Reflection;
using System.Runtime.CompilerServices;


namespace JalroTor
{
	#region LocalizationProvider class
	
	public class LocalizationProvider
	{
		#region Member variables

		private string m_namespace = null;
		private ResourceManager m_resourceManager = null;
		private string m_language = null;
		private LanguageNotificationCallback m_languageEvents;
		#endregion
		
		#region Constructor
		
		public LocalizationProvider(string languageNamespace)
		{
			m_namespace = "JalroTor.Language.Download."+languageNamespace;
			m_language = languageNamespace;
		}

		#endregion
		
		#region Get Resource Manager
		private ResourceManager RM
		{
			get
			{
				ResourceManager res;
				try
				{				
					if (m_resourceManager == null)
					{
						if (("en-UK" == m_language) || ("zh-CH" == m_language))
							m_resourceManager = new ResourceManager(m_namespace, Assembly.GetExecutingAssembly());
						else
						{
							string dllName = global::Common.Folders.GetExecutingFolder() + "" + Path.DirectorySeparatorChar + "" + m_language + "" + Path.DirectorySeparatorChar + "JalroTor.resources.dll";
							m_resourceManager = new ResourceManager(m_namespace, Assembly.LoadFrom(dllName));
						}

					}
					res = m_resourceManager;
				}
				catch
				{
					res = null;
				}
				return res;
			}
		}
		#endregion
		
		#region Get/Set Language
		public string LanguageNamespace
		{
			get
			{
				return m_namespace;
			}
			set
			{
				m_namespace = value;
				m_language = value.Substring(value.LastIndexOf('.') + 1);
				m_resourceManager = null;
				try
				{
					if (m_languageEvents != null) m_languageEvents(this);
				}
				catch (Exception)
				{
#if DEBUG
					System.Diagnostics.Debug.WriteLine("ALDAVO Localization Event():");
#endif
				}				
			}
		}
		#endregion
		public delegate void LanguageNotificationCallback(LocalizationProvider localizer);
		public event LanguageNotificationCallback LanguageEvents
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_languageEvents += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_languageEvents -= value;
			}
		}
		#region GetString

		public string GetString(string name)
		{
			string str = null;
			try
			{
				str = RM.GetString(name);
			}
			catch (Exception) // no resource found
			{
#if DEBUG
				System.Diagnostics.Debug.WriteLine("ALDAVO Localization GetString("+name+"):");
#endif				
				str = string.Empty;
			}

			return str;

		}
		#endregion
	}
	#endregion

}
