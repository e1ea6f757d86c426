using Aldavo.Common;
using System.Windows.Forms;
using Aldavo.Common.DataTypes;
using System.Drawing;

namespace JalroTor
{
	public class PCTabPage : SkinPanel
	{
		#region Private member variables

		MyDownloadsSubPanel m_parent = null;
		PCFolderListView m_PCFolderListBox = null; 
		#endregion

		#region Constructors
		
		public PCTabPage(MyDownloadsSubPanel parent) : base(parent.GetMainForm())
		{
			m_parent = parent;	
			InitializeMembers();
		}
		
		#endregion // Constructors

		#region Overrides

		public override Bitmap GetParentBehind()
		{
			return m_parent.GetBehind();
		}

		public override Bitmap GetBehind()
		{
			// Without its own image, the page shows the parent's background.
			if (BackgroundImage != null)
				return (Bitmap)BackgroundImage;
			else
				return m_parent.GetBehind();
		}

		public override AldavoError Initialize()
		{
			AldavoError errorCode = AldavoError.ALDAVO_SUCCESS;
			
			#region tab page text initialization
			Text = "PC Content";
			#endregion
			
			#region Folder display initialization

			// Created only here, so PCFolderListView is null until Initialize runs.
			m_PCFolderListBox = new PCFolderListView(this);
			m_PCFolderListBox.Initialize();
			Controls.Add(m_PCFolderListBox);
	
			#endregion Folder display initialization
		
			return errorCode;
		}

		public override AldavoError Recalculate()
		{
			AldavoError errorCode = AldavoError.ALDAVO_SUCCESS;
			// A hidden panel skips its own resize, the child view and base.Recalculate.
			if (!Visible)
				return AldavoError.ALDAVO_SUCCESS; // no need to recalculate non visible panels

			// Resize this control
			if (m_parent != null)
			{
				#region Recalculate panel size

				Rectangle parentRect = m_parent.ClientRectangle;
				int myLeft, myTop,
					myWidth, myHeight;

				myLeft = m_parent.ClientRectangle.Left;
				// The panel starts below the parent's header and fills the rest; e.g. a header of
				// 30 and a parent height of 400 give top 30 and height 370.
				myTop = m_parent.ClientRectangle.Top + m_parent.SkinOptions.HeaderHeight;
				myWidth = m_parent.ClientRectangle.Width;
				myHeight = m_parent.ClientRectangle.Height - m_parent.SkinOptions.HeaderHeight;
				
				Location = new Point(myLeft, myTop);
				Width = myWidth;
				Height = myHeight;

				#endregion Recalculate panel size

				#region Recalculate Child folder view
				
				if (m_PCFolderListBox != null)
					m_PCFolderListBox.Recalculate();

				#endregion
			}

			base.Recalculate();
			
			return errorCode;
		}

		protected override void InitializeMembers()
		{
			Dock = DockStyle.None;
			// Starts hidden, so Recalculate does nothing until the page is shown.
			Visible = false;
		}
	
		#endregion // Overrides

		#region public methods

		public PCFolderListView PCFolderListView
		{
			get
			{
				return m_PCFolderListBox;
			}
		}
		#endregion
	}
}
