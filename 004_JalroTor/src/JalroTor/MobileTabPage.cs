/*
 * Builds the file transfer tab: a PC-side list panel and a device-side tree panel, with
 * copy-to-device, copy-to-PC and delete buttons stacked to their right. Focus events from the two
 * sub-panels record the active side in m_focused and swap which header looks focused. A copy
 * button is enabled only for the focused side, and only while m_showCopyButtons is true. That flag
 * follows the show-home, connect and disconnect commands from the main form. Check changes in
 * either view re-evaluate the delete button. Initialize must run before Recalculate or any
 * handler, because the sub-panels and buttons are created there.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Aldavo.Common;
using Engine;
using Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.Queueing;

namespace JalroTor
{
	/// <summary>
	/// Panel for the Mobile File transfer tab
	/// </summary>
	public class MobileTabPage : SkinPanel
	{
		//Members
		private MyDownloadsSubPanel						m_parent;
		private MobileTabPCSubPanel						m_PCSubPanel;
		private MobileTabMobileSubPanel					m_MobileSubPanel;
		private SkinIconButton							m_copyToMobile;
		private SkinIconButton							m_copyToPC;
		private SkinIconButton							m_delete;
		/// <summary>
		/// Holds the sub-panel that last raised its focus event; SetDeleteButtonState compares
		/// against it and changes nothing while it is null.
		/// </summary>
		private SkinPanel								m_focused;
		/// <summary>
		/// True only while the active device is connected and compatible; the focus handlers check
		/// it before enabling a copy button.
		/// </summary>
		private bool									m_showCopyButtons;
		

		public MobileTabPage ( MyDownloadsSubPanel parent ) : base ( parent.GetMainForm ( ) )
		{
			m_parent = parent;
			InitializeMembers ( );
		}

		/// <summary>
		/// Detaches the main form command handler that Initialize attached.
		/// </summary>
		~MobileTabPage ( )
		{
            m_skinOptions.MainForm.UICommandReceivedEvent -= new MainForm.CommandDispatchHandler(MainForm_CommandReceivedEvent);
		}


		/// <summary>
		/// Delete is dimmed when the focused side has nothing checked: CheckedNodes of the tree on
		/// the device side, GetCheckedItems of the list on the PC side. Each branch calls
		/// Invalidate then Update so the new state is painted immediately.
		/// </summary>
		public void SetDeleteButtonState()
		{
			if ( m_focused == m_MobileSubPanel )
			{
				if ( m_MobileSubPanel.MobileFolderTreeView.CheckedNodes.Count == 0 )
				{
					m_delete.SkinOptions.ObjectState = ObjectState.EDimmed;
					m_delete.Invalidate( );
					m_delete.Update( );
				}
				else
				{
					m_delete.SkinOptions.ObjectState = ObjectState.ENormal;
					m_delete.Invalidate( );
					m_delete.Update( );
				}
			}
			else if ( m_focused == m_PCSubPanel )
			{
				
				//and enable if some item is selected from listview...
                if (m_PCSubPanel.MobilePCFolderListView.GetCheckedItems().Count == 0)
				{
					m_delete.SkinOptions.ObjectState = ObjectState.EDimmed;
					m_delete.Invalidate( );
					m_delete.Update( );
				}
				else
				{
					m_delete.SkinOptions.ObjectState = ObjectState.ENormal;
					m_delete.Invalidate( );
					m_delete.Update( );
				}
			}
		}

		/// <summary>
		/// Transers a file according to the direction 
		/// </summary>
		public AldavoError TransferFile ( EFileTransferDirection direction )
		{
			AldavoError err = AldavoError.ENoError;

			// Any other direction value leaves err as ENoError and transfers nothing.
			if ( EFileTransferDirection.EPCToDevice == direction )
			{
				err = m_PCSubPanel.MobilePCFolderListView.TransferToDevice ( );
			}
			else if ( EFileTransferDirection.EDeviceToPC == direction )
			{
				err = m_MobileSubPanel.MobileFolderTreeView.TransferToPC ( );
			}

			return err;
		}

			
			

		/// <summary>
		/// Picks the side from the sub-panels' IsFocused flags, which the focus handlers set, not
		/// from m_focused; if neither side is focused nothing is deleted and ENoError is returned.
		/// </summary>
		public AldavoError DeleteFile()
		{
			AldavoError err = AldavoError.ENoError;
			if ( m_MobileSubPanel.SkinOptions.IsFocused )
			{
				err = m_MobileSubPanel.MobileFolderTreeView.DeleteFileFromMobile ( );
				
			}
			else if ( m_PCSubPanel.SkinOptions.IsFocused )
			{
				err = m_PCSubPanel.MobilePCFolderListView.DeleteFileFromPC ( );
			}
			return err;

		}
        /// <summary>
        /// Acts only when the device side is focused, and returns ENoError in every case.
        /// </summary>
        public AldavoError UninstallApplication()
        {
            AldavoError err = AldavoError.ENoError;
            if (m_MobileSubPanel.SkinOptions.IsFocused)
            {
                    m_MobileSubPanel.MobileFolderTreeView.UninstallApplication();
            }
            return err;

        }

		public override Bitmap GetParentBehind( )
		{
			return m_parent.GetBehind( );
		}

		/// <summary>
		/// Uses this panel's own background image when one is set, otherwise the parent's.
		/// </summary>
		public override Bitmap GetBehind ( )
		{
			if ( BackgroundImage != null )
				return (Bitmap)BackgroundImage;
			else
				return m_parent.GetBehind( );
		}

		public override AldavoError Initialize ( )
		{
			AldavoError err = AldavoError.ENoError;

			// Both sub-panels are created and wired for focus and check-change events before the
			// buttons, because the buttons are positioned from m_PCSubPanel.Right.
			m_PCSubPanel = new MobileTabPCSubPanel ( this );
			m_PCSubPanel.PanelFocusedEvent += new PanelFocused( m_PCSubPanel_PanelFocusedEvent );
			m_PCSubPanel.MobilePCFolderListView.CheckStatusChangedEvent += new CheckStatusChanged( MobilePCFolderListView_CheckStatusChangedEvent );
			
			Controls.Add ( m_PCSubPanel );

			m_MobileSubPanel = new MobileTabMobileSubPanel ( this );
			m_MobileSubPanel.PanelFocusedEvent += new PanelFocused( m_MobileSubPanel_PanelFocusedEvent );
			m_MobileSubPanel.MobileFolderTreeView.CheckStatusChangedEvent += new CheckStatusChanged( MobileFolderTreeView_CheckStatusChangedEvent );
			Controls.Add ( m_MobileSubPanel );


			m_copyToMobile = new SkinIconButton ( this, ButtonId.ECopyToMobile );
			m_copyToMobile.SkinOptions.DrawMode = DrawMode.ENormal;
			
			// All three buttons share the same four state bitmaps. For both copy buttons the
			// fourth icon entry differs from the first three, while delete uses one icon for all
			// four states.
			m_copyToMobile.SkinOptions.EnableMultistate (
				new string [] { "PNG9026", 
								"PNG9027",
								"PNG9028",
								"PNG9029" } );
			m_copyToMobile.SkinButtonClickedEvent += new SkinButtonClicked( m_copyToMobile_SkinButtonClickedEvent );
			m_copyToMobile.SkinOptions.EnableIcons(	new string [] { "PNG9067", 
																	"PNG9067",
																	"PNG9067",
																	"PNG9069" } );
			m_copyToMobile.SkinOptions.FireSkinChanged ( );
			
			// Buttons start dimmed; later focus, check and connection events enable them.
			m_copyToMobile.SkinOptions.ObjectState = ObjectState.EDimmed;
			
			Controls.Add ( m_copyToMobile );
			// Initial stacking: copy to device at y = 20, copy to PC 5 below it, delete 5 below
			// that. Recalculate later reorders and respaces them.
			m_copyToMobile.SetPosition ( m_PCSubPanel.Right + 10, 20 );

			m_copyToPC = new SkinIconButton ( this, ButtonId.ECopyToPC );
			m_copyToPC.SkinOptions.DrawMode = DrawMode.ENormal;
			m_copyToPC.SkinOptions.EnableMultistate ( new string [] { 	"PNG9026", 
																		"PNG9027",
																		"PNG9028",
																		"PNG9029" } );
			
			m_copyToPC.SkinButtonClickedEvent += new SkinButtonClicked( m_copyToPC_SkinButtonClickedEvent );
			m_copyToPC.SkinOptions.EnableIcons( new string [] { "PNG9068", 
																"PNG9068",
																"PNG9068",
																"PNG9070" } );
			m_copyToPC.SkinOptions.FireSkinChanged ( );
			
			m_copyToPC.SkinOptions.ObjectState = ObjectState.EDimmed;
			
			Controls.Add ( m_copyToPC );
			m_copyToPC.SetPosition ( m_PCSubPanel.Right + 10, m_copyToMobile.Bottom + 5 );
			
			
			m_delete = new SkinIconButton ( this, ButtonId.EDelete );
			m_delete.SkinOptions.DrawMode = DrawMode.ENormal;
			m_delete.SkinOptions.EnableMultistate (	new string [] { "PNG9026", 
																	"PNG9027",
																	"PNG9028",
																	"PNG9029" } );
			m_delete.SkinButtonClickedEvent += new SkinButtonClicked( m_delete_SkinButtonClickedEvent );
			m_delete.SkinOptions.EnableIcons( new string [] { 	"PNG9061", 
																"PNG9061",
																"PNG9061",
																"PNG9061" } );
			m_delete.SkinOptions.FireSkinChanged ( );
			m_delete.SkinOptions.ObjectState = ObjectState.EDimmed;
			 Controls.Add ( m_delete );
			 m_delete.SetPosition ( m_PCSubPanel.Right + 10, m_copyToPC.Bottom + 5 );

             // Subscribed last, after the buttons exist, because the handler changes their states.
             m_skinOptions.MainForm.UICommandReceivedEvent += new MainForm.CommandDispatchHandler(MainForm_CommandReceivedEvent);

			return err;
		}

		protected override void InitializeMembers ( )
		{
			Visible = true;
			
			Dock = System.Windows.Forms.DockStyle.None;
			m_skinOptions.SetSaveBehind ( false );
			m_skinOptions.SetTransparent( true );
			m_skinOptions.EnableGradient ( "COLOR4002", "COLOR4003" );
			m_skinOptions.GradientMode = LinearGradientMode.Vertical;
			m_skinOptions.GradientType = GradientType.ELinearTwoColors;
			m_skinOptions.SetFontColor( "COLOR5001" );
			
			m_showCopyButtons = false;
		}

		public override AldavoError Recalculate ( )
		{
			AldavoError err = AldavoError.ENoError;
			// A hidden tab skips all layout, including the base layout and the redraw.
			if ( !Visible )
				return AldavoError.ENoError;

			if ( m_parent != null)
			{
				// Redraw is turned off while the children move and turned back on after the base
				// layout, followed by one full Invalidate and Update. The in-between positions are
				// therefore not painted one by one.
				Win32API.SetRedraw ( Handle, 0 );
				
				{

					Rectangle m_parentRectangle = m_parent.ClientRectangle;


					int clientLeft = m_parent.ClientRectangle.Left;
					// Fills the parent below its header: a 600x400 parent with a 30-high header
					// gives top 30 and height 370.
					int clientTop = m_parent.ClientRectangle.Top +  m_parent.SkinOptions.HeaderHeight;
					int clientWidth = m_parent.ClientRectangle.Width;
					int clientHeight = m_parent.ClientRectangle.Height - m_parent.SkinOptions.HeaderHeight;
					
					Location = new Point ( clientLeft, clientTop );
					Width = clientWidth;
					Height = clientHeight;

					if ( m_PCSubPanel != null )
					{
						m_PCSubPanel.Recalculate ( );
					}
				

					if ( m_MobileSubPanel != null )
					{
						m_MobileSubPanel.Recalculate ( );
					}
				
					if ( m_copyToPC != null )
					{
						// After layout the order is copy to PC at y = 20, then copy to device 20
						// below it, then delete 20 below that, all 10 px right of the device
						// panel. These calls read m_MobileSubPanel.Right and the Bottom of the
						// button placed before each one.
						m_copyToPC.SetPosition ( m_MobileSubPanel.Right + 10, 20 );
					}

					if ( m_copyToMobile != null )
					{
						m_copyToMobile.SetPosition ( m_MobileSubPanel.Right + 10, m_copyToPC.Bottom + 20 );
					}

					if ( m_delete != null )
					{
						m_delete.SetPosition ( m_MobileSubPanel.Right + 10, m_copyToMobile.Bottom + 20 );
					}
				}
			}
            base.Recalculate();
			Win32API.SetRedraw ( Handle, 1 );
			Invalidate ( true );
			Update ( );
			return err;
		}


		private void MobilePCFolderListView_CheckStatusChangedEvent( bool checkState, int itemBottom )
		{
			SetDeleteButtonState( );
		}

		private void MobileFolderTreeView_CheckStatusChangedEvent( bool checkState, int itemBottom )
		{
			SetDeleteButtonState( );
		}

		/// <summary>
		/// Main form command handler.
		/// </summary>
        private void MainForm_CommandReceivedEvent(global::Common.CommandItem commandItem)
		{
            // EFolderIsDiscardable is handled like success, so such commands still update the
            // buttons; any other error code is ignored.
            if (commandItem.ErrorCode == AldavoError.ENoError || AldavoError.EFolderIsDiscardable == commandItem.ErrorCode)
			{
                ECommandNumber cmd = commandItem.CommandNumber;

                if (ECommandNumber.EShowHome == cmd)
				{
                    // On show-home, the copy buttons follow whether the active device is both
                    // connected and compatible with catalogs.
                    IDevice dev = m_skinOptions.MainForm.ActiveDevice;
					if ( dev.IsConnected && dev.IsCatalogsCompatible )
					{
						SetCopyButtonsOn( );
						return;
					}
					else
					{
						SetCopyButtonsOff( );
						return;
					}
				}
               
                else
                {
                    switch (cmd)
                    {
                        case ECommandNumber.EDeviceDisconnected:
                            {
                                // Only a connect or disconnect of the active device changes the
                                // buttons; events for other devices break out with no change.
                                if (m_skinOptions.MainForm.ActiveDevice.Equals(commandItem.Object) == true)
                                {
                                    SetCopyButtonsOff();
                                    return;
                                }
                                break;
                            }
                        case ECommandNumber.EDeviceConnected:
                            {
                                if (m_skinOptions.MainForm.ActiveDevice != null && m_skinOptions.MainForm.ActiveDevice.Equals(commandItem.Object) == true)
                                {
                                    SetCopyButtonsOn();
                                    return;
                                }
                                break;
                            }
                    }
                }
			}
		}

		
		/// <summary>
		/// Marks the PC side as focused. If the device side held focus, that focus is cleared and
		/// the copy buttons are swapped: copy to device is enabled only when m_showCopyButtons is
		/// set, and copy to PC is dimmed. The swap runs only on a real change of side, so focusing
		/// the PC side again leaves the buttons alone.
		/// </summary>
		private void m_PCSubPanel_PanelFocusedEvent ( )
		{
			if ( m_PCSubPanel != null && !m_PCSubPanel.PanelHeader.SkinOptions.IsFocused  )
			{
				m_PCSubPanel.PanelHeader.SkinOptions.IsFocused  = true;
				m_PCSubPanel.PanelHeader.Invalidate ( );
				m_PCSubPanel.PanelHeader.Update ( );
				m_PCSubPanel.SkinOptions.IsFocused = true;
			}

			if ( m_MobileSubPanel != null && m_MobileSubPanel.PanelHeader.SkinOptions.IsFocused )
			{
				m_MobileSubPanel.PanelHeader.SkinOptions.IsFocused  = false;
				m_MobileSubPanel.PanelHeader.Invalidate ( );
				m_MobileSubPanel.PanelHeader.Update ( );
				m_MobileSubPanel.SkinOptions.IsFocused = false;

				if ( m_showCopyButtons )
				{
					m_copyToMobile.SkinOptions.ObjectState = ObjectState.ENormal;
				}
				m_copyToPC.SkinOptions.ObjectState = ObjectState.EDimmed;
				
				m_copyToMobile.Invalidate ( );
				m_copyToMobile.Update ( );
				m_copyToPC.Invalidate ( );
				m_copyToPC.Update ( );


				
			}
			m_focused = m_PCSubPanel;
			SetDeleteButtonState( );
			
		}

		/// <summary>
		/// Mirrors the PC handler: on a change of side, copy to device is dimmed and copy to PC is
		/// enabled if m_showCopyButtons allows it.
		/// </summary>
		private void m_MobileSubPanel_PanelFocusedEvent ( )
		{
			if ( m_MobileSubPanel != null && !m_MobileSubPanel.PanelHeader.SkinOptions.IsFocused )
			{
				m_MobileSubPanel.PanelHeader.SkinOptions.IsFocused  = true;
				m_MobileSubPanel.PanelHeader.Invalidate ( );
				m_MobileSubPanel.PanelHeader.Update ( );
				m_MobileSubPanel.SkinOptions.IsFocused = true;
			}
			
			if ( m_PCSubPanel != null && m_PCSubPanel.PanelHeader.SkinOptions.IsFocused )
			{
				m_PCSubPanel.PanelHeader.SkinOptions.IsFocused  = false;
				m_PCSubPanel.PanelHeader.Invalidate ( );
				m_PCSubPanel.PanelHeader.Update ( );
				m_PCSubPanel.SkinOptions.IsFocused = false;

				m_copyToMobile.SkinOptions.ObjectState = ObjectState.EDimmed;
				if ( m_showCopyButtons )
				{
					m_copyToPC.SkinOptions.ObjectState = ObjectState.ENormal;	
				}
				m_copyToMobile.Invalidate ( );
				m_copyToMobile.Update ( );
				m_copyToPC.Invalidate ( );
				m_copyToPC.Update ( );
				
			}
			m_focused = m_MobileSubPanel;
			SetDeleteButtonState( );
			
		}

		/// <summary>
		/// DeleteFile runs first on whichever side is focused, then UninstallApplication on the
		/// device side. The value returned is the uninstall result, and an exception from either
		/// step becomes EBubulibException.
		/// </summary>
		private AldavoError m_delete_SkinButtonClickedEvent( object sender, CmdObject cmdObject, object data )
		{
			AldavoError err = AldavoError.ENoError;
			
			try
			{
				err = DeleteFile( );
                err = UninstallApplication();
			}
			catch ( Exception )
			{
				err = AldavoError.EBubulibException;
			}
			return err;
		}

		private AldavoError m_copyToPC_SkinButtonClickedEvent( object sender, CmdObject cmdObject, object data )
		{
			AldavoError err = AldavoError.ENoError;
			
			try
			{
				err = TransferFile ( EFileTransferDirection.EDeviceToPC );
				
			}
			catch ( Exception )
			{

				err = AldavoError.EBubulibException;
			}
			return err;

			
		}

		private AldavoError m_copyToMobile_SkinButtonClickedEvent( object sender, CmdObject cmdObject, object data )
		{
			AldavoError err = AldavoError.ENoError;
			
			try
			{
				err = TransferFile ( EFileTransferDirection.EPCToDevice );
				
			}
			catch ( Exception )
			{

				err = AldavoError.EBubulibException;
			}
			return err;
		}

		/// <summary>
		/// Enables only the copy button for the side whose header is focused. If neither header is
		/// focused, no button state changes, but the flag is still set so the next focus change
		/// enables the right one.
		/// </summary>
		private void SetCopyButtonsOn ( )
		{
			m_showCopyButtons = true;
			if ( m_MobileSubPanel != null && m_MobileSubPanel.PanelHeader.SkinOptions.IsFocused )
			{
				m_copyToPC.SkinOptions.ObjectState = ObjectState.ENormal;
			}
			if ( m_PCSubPanel != null && m_PCSubPanel.PanelHeader.SkinOptions.IsFocused )
			{
				m_copyToMobile.SkinOptions.ObjectState = ObjectState.ENormal;		
			}
			
			m_copyToMobile.Invalidate ( );
			m_copyToMobile.Update ( );
			m_copyToPC.Invalidate ( );
			m_copyToPC.Update ( );
			
		}
		/// <summary>
		/// Dims both copy buttons whatever the focus is; the delete button is left as it was.
		/// </summary>
		private void SetCopyButtonsOff ( )
		{
			m_showCopyButtons = false;
			
			
			m_copyToMobile.SkinOptions.ObjectState = ObjectState.EDimmed;
			m_copyToPC.SkinOptions.ObjectState = ObjectState.EDimmed;
	
			
			m_copyToMobile.Invalidate ( );
			m_copyToMobile.Update ( );
			m_copyToPC.Invalidate ( );
			m_copyToPC.Update ( );
			
		}
		
			
		/// <summary>
		/// Gets the list view and tree view used by this mobile tabpage
		/// </summary>
		public MobileTabPCSubPanel MobileTabPCSubPanel
		{
			get
			{
				return m_PCSubPanel;
			}
		}

		/// <summary>
		/// The setter only replaces the reference; the events and the control list that Initialize
		/// set up for the old panel stay in place.
		/// </summary>
		public MobileTabMobileSubPanel MobileTabMobileSubPanel
		{
			get
			{
				return m_MobileSubPanel;
			}
			set
			{
				m_MobileSubPanel = value;
			}
		}
	
	}
}
