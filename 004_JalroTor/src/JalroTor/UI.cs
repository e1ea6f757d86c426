/*
 * Runs the main form's message loop. InitializeModule must come first, since Run builds the form
 * from the stored engine and settings, signals the start event, then blocks until the form closes.
 */
using System;

using System.Windows.Forms;

using Common;

namespace JalroTor
{
	public class UI : AbstractRunnable, IEngineModule
	{
		MainForm m_mainForm;
		IEngine m_engine;
		ISettings m_settings;

		public UI()
		{
		}

		protected override void Run()
		{
			try 
			{
				m_mainForm = new MainForm(m_engine, m_settings);
				// the window takes the engine's events (Invoke) once its handle exists
				IntPtr handle = m_mainForm.Handle;
				m_startEvent.Set();
                            
                    Application.Run(m_mainForm);
			}
			catch (Exception)
			{
				throw;
			}
		}

		/// <summary>
		/// Stores engine and settings; queueLimit is ignored.
		/// </summary>
		public void InitializeModule(IEngine engine, int queueLimit, ISettings settings)
		{
			m_engine = engine;
			m_settings = settings;
		}

		public IEngine Engine { get { return m_engine; } }
		public ISettings Settings { get { return m_settings; } }
	}
}
