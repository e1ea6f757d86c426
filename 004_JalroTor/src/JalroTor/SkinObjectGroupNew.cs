using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security.Permissions;
using System.Windows.Forms;

using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.PurchaseSync;
using Aldavo.Common.Queueing;

using Common;
using Engine;
using SkinningMode = JalroTor.SKINNINGMODE;

namespace JalroTor
{
	using VScrollBar = System.Windows.Forms.VScrollBar;
	using HScrollBar = System.Windows.Forms.HScrollBar;

	public class SkinObjectGroupNew : SkinPanel
	{
		public event CheckStatusChanged   CheckStatusChangedEvent;
		public event Command			  CommandEvent;
		public event CursorChangedDelegate CursorChangedEvent;

		protected bool m_bIsDetailsPanel = true;
		protected bool m_bIsListView = true;
		protected bool m_bUseCheckbox = true;
		protected bool m_bIsSelectionEnabled = true;
		
		private HistoryData m_historyData;
		private string m_path;
		private ECommandNumber m_cmdNumber;

		protected SkinPanel      m_parentPanel;
		protected MainForm		 m_mainForm;
		protected List<VirtualItem> m_controls;
		
		protected VirtualItem    m_prevSelected;
		protected VirtualItem    m_prevActive;
		
		protected SkinItemNew	 m_item;

		protected int			 m_topItemIndex;
		protected int			 m_itemCount;

		protected SkinTextPanel  m_detailsPanel;
		protected int			 m_detailsPanelY;

		protected int			 m_virtualWidth;
		protected int			 m_virtualHeight;

		protected bool			 m_bIsNotificationsList;
		protected Dictionary<string, float> m_fWidths;

		public Rectangle m_rcUpdate;

		#region Ignore
		private bool m_bNameChecked;
		private bool m_bContentTypeChecked;
		private bool m_bPriceChecked;
		private bool m_bDownloadedWithChecked;
		private bool m_bDateDownloadedChecked;
		#endregion

		protected SkinItem       m_columnHeader;
		protected List<VirtualItem> m_checkedItems;
		protected List<int>		 m_buttonIndexes;

		protected bool m_bScaleItems;

		public bool IsRenderingItemsLocked
		{
			get { return m_bRenderingItemsLocked; }
			set { m_bRenderingItemsLocked = value; }
		}
		private bool m_bRenderingItemsLocked;

		private int m_virtualCursorX;
		private int m_virtualCursorY;

		protected int m_verScrollWidth;
		private int m_horScrollHeight;
		public int HorScrollHeight
		{
			get { return m_horScrollHeight; }
			set { m_horScrollHeight = value; }
		}

		public new SkinPanel Parent
		{
			get { return m_parentPanel; }
			set { m_parentPanel = value; }
		}

		public MainForm MainForm
		{
			get { return m_mainForm; }
			set { m_mainForm = value; }
		}

		public List<VirtualItem> Items
		{
			get { return m_controls; }
			set { m_controls = value; }
		}

		public SkinItemNew Item
		{
			get { return m_item; }
			set { m_item = value; }
		}

		public int VirtualWidth
		{
			get { return m_virtualWidth; }
			set { m_virtualWidth = value; }
		}

		public int VirtualHeight
		{
			get { return m_virtualHeight; }
			set { m_virtualHeight = value; }
		}

		public bool IsListView
		{
			get { return m_bIsListView; }
			set { m_bIsListView = value; }
		}

		public bool IsNotificationsList
		{
			get { return m_bIsNotificationsList; }
			set { m_bIsNotificationsList = value; }
		}

		public Rectangle UpdateRectangle
		{
			get { return m_rcUpdate; }
			set { m_rcUpdate = value; }
		}

		public bool IsCheckbox
		{
			get { return m_bUseCheckbox; }
			set { m_bUseCheckbox = value; }
		}

		public new VScrollBar VScroll
		{
			get { return m_verScroll; }
			set { m_verScroll = value; }
		}

		public new HScrollBar HScroll
		{
			get { return m_horScroll; }
			set { m_horScroll = value; }
		}

		public bool IsDetailsPanel
		{
			get { return m_bIsDetailsPanel; }
			set
			{
				m_bIsDetailsPanel = value;
				if( !m_bIsDetailsPanel )
					m_detailsPanel = null;
			}
		}

		public bool IsSelectionEnabled
		{
			get { return m_bIsSelectionEnabled; }
			set { m_bIsSelectionEnabled = value; }
		}

		public int TopItemIndex
		{
			get { return m_topItemIndex; }
			set { m_topItemIndex = value; }
		}

		public int ItemCount
		{
			get { return m_itemCount; }
		}

		public VirtualItem PrevSelected
		{
			get { return m_prevSelected; }
		}

		public VirtualItem PrevActive
		{
			get { return m_prevActive; }
			set { m_prevActive = value; }
		}

		public List<VirtualItem> CheckedItems
		{
			get { return m_checkedItems; }
			set { m_checkedItems = value; }
		}

		public bool IsScalable
		{
			get { return m_bScaleItems; }
		}

		public List<int> ButtonIndexes
		{
			get { return m_buttonIndexes; }
		}

		public SkinObjectGroupNew( SkinPanel parent ) : base( parent.GetMainForm() )
		{
			m_parentPanel = parent;
			m_mainForm = parent.GetMainForm();
			Initialize();
		}

		public SkinObjectGroupNew( SkinPanel parent, ref SkinItem columnHeader ) : base( parent.GetMainForm() )
		{
			m_parentPanel = parent;
			m_mainForm = parent.GetMainForm();
			Initialize();

			m_columnHeader = columnHeader;
			m_columnHeader.SortEvent += new Sort( m_columnHeader_SortEvent );

			this.CursorChangedEvent += new CursorChangedDelegate( SkinObjectGroupNew_CursorChangedEvent );
		}

		private void SkinObjectGroupNew_CursorChangedEvent( Cursor cursor )
		{
		}

		private bool m_disposed;

		protected override void Dispose( bool disposing )
		{
			if( !m_disposed )
			{
				try
				{
					if( disposing )
					{
						if( m_verScroll != null )
						{
							m_verScroll.Scroll -= new ScrollEventHandler( m_verScroll_Scroll );
						}

						if( m_horScroll != null )
						{
							m_horScroll.Scroll -= new ScrollEventHandler( m_horScroll_Scroll );
						}

						VirtualSizeChangedEvent -= new VirtualSizeChanged( SkinObjectGroupNew_VirtualSizeChangedEvent );

						if( m_item != null )
							m_item.VirtualSizeChangedEvent -= new VirtualSizeChanged( m_item_VirtualSizeChangedEvent );

						if( m_columnHeader != null )
						{
							m_columnHeader.SortEvent -= new Sort( m_columnHeader_SortEvent );
						}

						this.CursorChangedEvent -= new CursorChangedDelegate( SkinObjectGroupNew_CursorChangedEvent );

						foreach( VirtualItem item in this.m_controls )
						{
							item.Dispose();
						}

						this.m_controls.Clear();
					}

					m_disposed = true;
				}
				finally
				{
					base.Dispose( disposing );
				}
			}
		}
		
		public virtual AldavoError Recalculate( int x, int y, int height )
		{
			AldavoError nError = AldavoError.ENone;
			
			int posX = x + m_skinOptions.LeftMarginal;
			int posY = y + m_skinOptions.TopMarginal + this.m_parentPanel.SkinOptions.HeaderHeight;

			int width = this.m_parentPanel.ClientRectangle.Width - m_skinOptions.LeftMarginal - m_skinOptions.RightMarginal;
			int actualHeight = height - m_skinOptions.TopMarginal - m_skinOptions.BottomMarginal;

			this.Location = new Point( posX, posY );
			this.Width = width;
			this.Height = actualHeight;

			if( m_bIsListView )
			{
				if( m_controls != null && m_controls.Count > 0 )
				{
					int newVirtualWidth = width;
					int itemWidth = this.m_item.Controls[ this.m_item.Controls.Count - 1 ].Right + this.m_verScrollWidth;
					if( itemWidth > newVirtualWidth )
						newVirtualWidth = itemWidth;
					if( newVirtualWidth > this.m_item.MinimumWidth )
					{
						m_item.VirtualWidth = newVirtualWidth;
						m_virtualWidth = newVirtualWidth;
					}
				}
			}

			base.Recalculate();

			return nError;
		}

		public AldavoError AddListViewItem( List<string> absolutePath, string[] itemTexts, ref List<CommandItem> buttons, ref SkinItem columnHeader )
		{
			if( m_item == null )
			{
				CreateItem( ref columnHeader );
				if( m_bUseCheckbox )
					CreateCheckbox();
				
				int len = itemTexts.Length;

				int index = 0;
				for( int i = 0; i < len; i++ )
				{
					CreateTextElement( ref itemTexts[ i ], index );
					index += 2;
				}

				if( buttons != null )
				{
					int nButtons = buttons.Count;
					for( int i = 0; i < nButtons; i++ )
					{
						AddButton( buttons[ i ] );
					}
				}

				AddItem();

				m_verScroll.SmallChange = m_item.VirtualHeight;
				m_verScroll.LargeChange = m_item.VirtualHeight * 5;

				AddVirtualItem( absolutePath, itemTexts, ref buttons );
			}
			else
			{
				AddVirtualItem( absolutePath, itemTexts, ref buttons );
			}
			
			return AldavoError.ENone;
		}

		public AldavoError AddNotificationItem( List<string> absolutePath, string[] itemTexts, ref List<CommandItem> buttons, ref SkinItem columnHeader )
		{
			if( m_item == null )
			{
				CreateItem( ref columnHeader );
				if( m_bUseCheckbox )
					CreateCheckbox();
				
				int len = itemTexts.Length;

				int index = 0;
				for( int i = 0; i < len; i++ )
				{
					CreateTextElement( ref itemTexts[ i ], index );
					index += 2;
				}

				AddRemoveNotification( buttons[ 0 ] );
				AddItem();

				m_verScroll.SmallChange = m_item.VirtualHeight;
				m_verScroll.LargeChange = m_item.VirtualHeight * 10;

				AddVirtualItem( absolutePath, itemTexts, ref buttons );
			}
			else
			{
				AddVirtualItem( absolutePath, itemTexts, ref buttons );
			}

			return AldavoError.ENone;
		}

		public AldavoError AddItem()
		{
			m_item.VirtualSizeChangedEvent += new VirtualSizeChanged( m_item_VirtualSizeChangedEvent );

			bool bVirtualSizeChanged = false;
			int virtualWidth  = m_item.VirtualWidth + m_item.SkinObject.LeftMarginal + m_item.SkinObject.RightMarginal;
			int virtualHeight = m_virtualHeight + m_item.VirtualHeight + m_item.SkinObject.TopMarginal + m_item.SkinObject.BottomMarginal;
			
			if( virtualWidth > m_virtualWidth )
				bVirtualSizeChanged = true;
			if( virtualHeight > m_virtualHeight )
				bVirtualSizeChanged = true;

			if( bVirtualSizeChanged )
				FireVirtualSizeChangedEvent( virtualWidth, virtualHeight );

			return AldavoError.ENone;
		}

		public void FireCheckStatusChangedEvent( bool checkState, int itemBottom )
		{
			if( this.CheckStatusChangedEvent != null )
				this.CheckStatusChangedEvent( checkState, itemBottom );
		}

		public void FireCommandEvent( Object sender, CommandItem cmdItem )
		{
			if( CommandEvent != null )
				CommandEvent( sender, cmdItem );
		}

		public void ClearList()
		{
			m_itemCount = 0;
			m_virtualHeight = 0;
			
			if( m_controls != null )
			{
				foreach( VirtualItem item in m_controls )
				{
					item.Dispose();
				}
				m_controls.Clear();
			}

			if( m_checkedItems != null )
				m_checkedItems.Clear();
		}

		public override void SetScrollBars()
		{
			int nControls = m_controls.Count;
			int verScrollWidth = this.m_mainForm.GetVScrollWidth();
			int horScrollHeight = this.m_mainForm.GetHScrollHeight();

			if( nControls == 0 )
			{
				if( this.m_verScroll != null )
					this.m_verScroll.Visible = false;
				if( this.m_horScroll != null )
					this.m_horScroll.Visible = false;
				return;
			}

			int yDiff = this.m_virtualHeight - this.ClientRectangle.Height;
			int xDiff = this.m_virtualWidth - this.ClientRectangle.Width;

			if( this.m_verScroll != null )
			{
				this.m_verScroll.Minimum = this.ClientRectangle.Top;
				if( yDiff > 0 )
				{
					if( !this.m_verScroll.Visible )
						this.m_verScroll.Visible = true;
					this.m_verScroll.Maximum = yDiff + horScrollHeight + m_parentPanel.SkinOptions.HeaderHeight;
				}
				else
					this.m_verScroll.Visible = false;

				this.m_verScroll.LargeChange = m_verScroll.Maximum / 10;
				this.m_verScroll.SmallChange = m_verScroll.Maximum / 20;
				this.m_verScroll.Maximum += m_verScroll.LargeChange;
			}

			if( this.m_horScroll != null )
			{
				this.m_horScroll.Minimum = this.ClientRectangle.Left;
				if( xDiff > 0 )
				{
					if( !this.m_horScroll.Visible )
						this.m_horScroll.Visible = true;
					this.m_horScroll.Maximum = xDiff + verScrollWidth;
				}
				else
					this.m_horScroll.Visible = false;

				this.m_horScroll.LargeChange = m_horScroll.Maximum / 10;
				this.m_horScroll.SmallChange = m_horScroll.Maximum / 20;
			}
		}

        public virtual void RemoveItem( int index, bool invalidate )
        {
            VirtualItem item = m_controls[ index ];
            UpdateControlPositions( index );
            m_controls.Remove( item );
        }

		public virtual void RemoveItem( VirtualItem toRemove )
		{
			if( toRemove == null )
				return;

			int index = m_controls.IndexOf( toRemove );
			UpdateControlPositions( index );

			m_controls.Remove( toRemove );
		}

		protected override void OnSizeChanged( EventArgs e )
		{
			m_verScroll.Value = m_verScroll.Minimum;
			m_horScroll.Value = m_horScroll.Minimum;

			m_virtualX = 0;
			m_virtualY = 0;
			m_topItemIndex = 0;

			base.OnSizeChanged( e );
		}

		public override AldavoError Initialize()
		{
			this.AutoScroll = false;
			m_controls = new List<VirtualItem>();
			m_buttonIndexes = new List<int>();

			InitializeSkinning();
			InitializeScrollbars();

			this.VirtualSizeChangedEvent += new VirtualSizeChanged( SkinObjectGroupNew_VirtualSizeChangedEvent );
            
			m_virtualHeight = this.ClientSize.Height;
			m_virtualWidth  = this.ClientSize.Width;

			m_prevSelected = new VirtualItem( this, -1, ref m_item, new CommandItem() );
			m_checkedItems = new List<VirtualItem>();

			return base.Initialize();
		}

		public override System.Drawing.Bitmap GetBehind()
		{
			if( this.BackgroundImage != null )
			{
				return (System.Drawing.Bitmap) this.BackgroundImage;
			}

			return m_parentPanel.GetBehind();
		}

		public override System.Drawing.Bitmap GetParentBehind()
		{
			return m_parentPanel.GetBehind();
		}

		public override AldavoError Recalculate()
		{
			AldavoError nError = AldavoError.ENone;

			int x, y;
			int width, height;

			x = this.m_parentPanel.ClientRectangle.Left + m_skinOptions.LeftMarginal;
			y = this.m_parentPanel.ClientRectangle.Top + m_skinOptions.TopMarginal + this.m_parentPanel.SkinOptions.HeaderHeight - m_skinOptions.HeaderHeight;

			width = this.m_parentPanel.ClientRectangle.Width - m_skinOptions.LeftMarginal - m_skinOptions.RightMarginal;
			height = this.m_parentPanel.ClientRectangle.Height - y - m_skinOptions.BottomMarginal;
            
			this.Location = new Point( x, y );
			this.Width = width;
			this.Height = height;

			if( m_bIsListView )
			{
				if( m_controls != null && m_controls.Count > 0 )
				{
					int newVirtualWidth = width;
					int itemWidth = this.m_item.Controls[ this.m_item.Controls.Count - 1 ].Right;
					if( itemWidth > newVirtualWidth )
						newVirtualWidth = itemWidth;
					if( newVirtualWidth > this.m_item.MinimumWidth )
					{
						m_item.VirtualWidth = newVirtualWidth;
						m_virtualWidth = newVirtualWidth;
					}
				}
			}

			base.Recalculate();

			return nError;
		}

		public void EnableScaling( Dictionary<string, float> fWidths )
		{
			m_bScaleItems = true;
			m_fWidths = new Dictionary<string,float>( fWidths );
		}

		public void DisableScaling( Dictionary<string, float> fWidths )
		{
			m_bScaleItems = false;
		}

		protected override void OnMouseLeave( EventArgs e )
		{
			base.OnMouseLeave( e );
			if( this.Cursor != Cursors.Default )
				FireCursorChanged( Cursors.Default );
		}

		protected override void OnMouseMove( MouseEventArgs e )
		{
			base.OnMouseMove (e);
			try
			{
				m_virtualCursorX = e.Location.X + m_virtualX;
				m_virtualCursorY = e.Location.Y + m_virtualY;

				VirtualItem mouseIsOverItem = m_controls.Find( FindMouseOverItem );
				if( mouseIsOverItem == null )
					return;

				mouseIsOverItem.SetSelected();
				if( m_prevSelected != mouseIsOverItem )
				{
					m_prevSelected.IsSelected = false;
					if( m_prevSelected.IsActive )
						m_prevSelected.IsActive = false;

					if( m_detailsPanel != null )
						m_detailsPanel.Visible = false;
				}
				
				m_prevSelected = mouseIsOverItem;

				if( !mouseIsOverItem.IsCursorOverControl( false, m_virtualCursorX, m_virtualCursorY, ref m_item ) )
					if( this.Cursor != Cursors.Default )
						FireCursorChanged( Cursors.Default );

				m_rcUpdate = new Rectangle( mouseIsOverItem.VirtualX, mouseIsOverItem.PositionY - m_virtualY, m_item.VirtualWidth, m_item.VirtualHeight );
				this.Invalidate();
				this.Update();
			}
			catch( Exception )
			{
			}
		}

		private bool FindMouseOverItem( VirtualItem item )
		{
			if( m_virtualCursorX >= item.PositionX && m_virtualCursorX <= item.PositionX + item.VirtualWidth )
			{
				if( m_virtualCursorY >= item.PositionY && m_virtualCursorY <= item.PositionY + item.VirtualHeight )
				{
					return true;
				}
				return false;
			}
			return false;
		}
    
		protected override void OnMouseDown( MouseEventArgs e )
		{
			base.OnMouseDown (e);
			try
			{
				m_virtualCursorX = e.Location.X + m_virtualX;
				m_virtualCursorY = e.Location.Y + m_virtualY;

				VirtualItem mouseIsOverItem = m_controls.Find( FindMouseOverItem );
				if( mouseIsOverItem == null )
					return;

				m_prevSelected = mouseIsOverItem;

				if( mouseIsOverItem.IsCursorOverControl( false, m_virtualCursorX, m_virtualCursorY, ref m_item ) )
				{
					m_parentPanel.Invalidate( true );
					m_parentPanel.Update();
				}
				else
					if( this.Cursor != Cursors.Default )
						FireCursorChanged( Cursors.Default );
			}
			catch( Exception )
			{
			}			
		}

		protected override void OnMouseClick( MouseEventArgs e )
		{
			base.OnMouseClick (e);
			if( e.Button == MouseButtons.Left )
			{
				try
				{
					m_virtualCursorX = e.Location.X + m_virtualX;
					m_virtualCursorY = e.Location.Y + m_virtualY;

					VirtualItem mouseIsOverItem = m_controls.Find( FindMouseOverItem );
					if( mouseIsOverItem == null )
						return;

					if( !mouseIsOverItem.IsCursorOverControl( true, m_virtualCursorX, m_virtualCursorY, ref m_item ) )
					{
						if( m_bIsSelectionEnabled )
							mouseIsOverItem.ToggleActive();
					}
					else
					{
						if( this.Cursor != Cursors.Default )
						FireCursorChanged( Cursors.Default );
						this.Invalidate();
						this.Update();
					}
				}
				catch( Exception )
				{
				}
			}
		}

		protected override void OnMouseUp( MouseEventArgs e )
		{
			base.OnMouseUp (e);
		}

		protected override void OnMouseDoubleClick( MouseEventArgs e )
		{
			if( e.Button == MouseButtons.Left )
			{
				try
				{
					m_virtualCursorX = e.Location.X + m_virtualX;
					m_virtualCursorY = e.Location.Y + m_virtualY;

					VirtualItem mouseIsOverItem = m_controls.Find( FindMouseOverItem );
					if( mouseIsOverItem == null )
						return;

					if( !mouseIsOverItem.IsCursorOverControl( true, m_virtualCursorX, m_virtualCursorY, ref m_item ) )
					{
						mouseIsOverItem.HandleDoubleClick();
					}
				}
				catch( Exception )
				{
				}
			}
		}

		public void AddDetailsPanelData( VirtualItem mouseOverItem )
		{
			HistoryData historyData = (HistoryData) mouseOverItem.DataTag;
			LocalizationProvider lang = m_skinOptions.MainForm.Lang;

			string text = lang.GetString( "MyDownloadsPanel.ItemDetail.Purchased" ) +
				historyData.PurchaseTime + "\n" +
				lang.GetString( "MyDownloadsPanel.ItemDetail.Version" ) +
				historyData.Version + "\n" +
				lang.GetString( "MyDownloadsPanel.ItemDetail.Payment" ) +
				historyData.PaymentMethod + "\n" +
				lang.GetString( "MyDownloadsPanel.ItemDetail.DateDownloaded" ) +
				historyData.DownloadDay + "\n" +
				lang.GetString( "MyDownloadsPanel.ItemDetail.Price" ) +
				historyData.Price + "\n" +
				lang.GetString( "MyDownloadsPanel.ItemDetail.DownloadedWith" ) +
				lang.GetString( historyData.DownloadedWith ) + "\n";

			this.m_detailsPanel.Text = text;
		}

		[ PermissionSet(SecurityAction.Demand, Name="FullTrust") ]
		protected override void WndProc( ref Message m )
		{
			switch( m.Msg )
			{
				case (int) Win32.WM.ERASEBKGND:
					m.Result = new IntPtr( 1 );	//TRUE => handle erasing of background, don't let windows do it
					break;

				case (int) Win32.WM.NCPAINT:
					m.Result = new IntPtr( 0 );
					break;

				case (int) Win32.WM.PAINT:
					if( m_skinOptions.SkinningMode != SkinningMode.ENone )
					{
						DefWndProc( ref m );
						SkinRenderer.RenderClient( this, ref m );
					}
					else
						base.WndProc(ref m);
					break;

				case (int) Win32.WM.USER:
					if( m.WParam.Equals( new IntPtr( 532 ) ) )
					{
						Recalculate();
						this.Invalidate( true );
						this.Update();
					}
					break;

				default:
					base.WndProc(ref m);
					break;
			}
		}

		private void m_horScroll_Scroll( object sender, ScrollEventArgs e )
		{
			if( m_item == null )
				return;

			m_virtualX = e.NewValue;

			if( m_columnHeader != null )
			{
				int y = m_columnHeader.Location.Y;

				m_columnHeader.Location = new Point( -m_virtualX, y );
				m_columnHeader.Width += m_virtualX;
				m_columnHeader.Invalidate();
				m_columnHeader.Update();
				
				this.Invalidate();
				this.Update();
			}
		}

		private void m_verScroll_Scroll( object sender, ScrollEventArgs e )
		{
			if( m_item == null )
				return;

			m_virtualY = e.NewValue;
			m_topItemIndex = m_virtualY / m_item.VirtualHeight;

			if( m_topItemIndex < 0 )
				m_topItemIndex = 0;
			else
				if( m_topItemIndex > m_itemCount - 1 )
					m_topItemIndex = m_itemCount - 1;

			this.Invalidate();
			this.Update();

			if( this.m_detailsPanel != null )
				this.m_detailsPanel.Visible = false;
		}

		private void SkinObjectGroupNew_VirtualSizeChangedEvent( Object sender, int virtualWidth, int virtualHeight )
		{
			m_virtualWidth = virtualWidth;
			m_virtualHeight = virtualHeight;
		}
		
		private void item_CommandEvent( Object sender, CommandItem cmdItem )
		{
			if( cmdItem.CommandNumber == ECommandNumber.ECommand45 )
			{
				m_virtualX = 0;
				m_horScroll.Value = m_horScroll.Minimum;
			}

			FireCommandEvent( sender, cmdItem );
		}

		private void m_item_VirtualSizeChangedEvent( Object sender, int virtualWidth, int virtualHeight )
		{
			m_virtualWidth = virtualWidth;
			if ( virtualHeight > m_virtualHeight )
				m_virtualHeight = virtualHeight;
		}

		private void m_columnHeader_SortEvent( string itemId, int columnIndex )
		{
			switch( columnIndex )
			{
				case 0:
					SortNameColumn();
					break;
				case 1:
					SortContentColumn();
					break;
				case 2:
					SortHistoryListView( columnIndex );
					break;
				case 3:
					SortHistoryListView( columnIndex );
					break;
				case 4:
					SortHistoryListView( columnIndex );
					break;
			}
			if( m_prevSelected != null && m_prevSelected.IsActive )
				m_prevSelected.IsActive = false;
			this.Invalidate( true );
			this.Update();
		}

		private void SortNameColumn()
		{
			if( m_bNameChecked )
				m_bNameChecked = false;
			else
				m_bNameChecked = true;

			int index = 0;
			if( m_parentPanel is MobilePCFolderListView )
				index = 1;

			m_controls.Sort( new StringComparer( m_bNameChecked, index ) );
		}

		private void SortContentColumn()
		{
			int index = 1;

			if( m_bContentTypeChecked )
				m_bContentTypeChecked = false;
			else
				m_bContentTypeChecked = true;

			if( m_parentPanel is MobilePCFolderListView )
				index = 2;

			m_controls.Sort( new StringComparer( m_bContentTypeChecked, index ) );
		}

		private void SortHistoryListView( int columnIndex )
		{
			switch( columnIndex )
			{
				case 2:
				{
					if( m_bPriceChecked )
						m_bPriceChecked = false;
					else
						m_bPriceChecked = true;

					m_controls.Sort( new PriceComparer( m_bPriceChecked, columnIndex ) );
					break;
				}
				case 3:
				{
					if( m_bDownloadedWithChecked )
						m_bDownloadedWithChecked = false;
					else
						m_bDownloadedWithChecked = true;
					
					m_controls.Sort( new StringComparer( m_bDownloadedWithChecked, columnIndex ) );
					break;
				}
				case 4:
				{
					if( m_bDateDownloadedChecked )
						m_bDateDownloadedChecked = false;
					else
						m_bDateDownloadedChecked = true;

					m_controls.Sort( new StringComparer( m_bDateDownloadedChecked, columnIndex ) );
					break;
				}
			}
		}

		private bool FindActiveItem( VirtualItem item )
		{
			return item.IsActive;
		}

		protected virtual void CreateItem( ref SkinItem columnHeader )
		{
			m_item = new SkinItemNew( this );
			m_item.SkinObject.IsSolidColorUsed = true;
			m_item.ColumnHeader = columnHeader;
			m_item.VirtualWidth = 0;
			m_item.VirtualHeight = 19;
			m_item.SkinObject.IsSelectionEnabled = m_bIsSelectionEnabled;
			m_item.SkinObject.DrawMode = DrawMode.ETile;
			if( m_bIsSelectionEnabled )
			{
				m_item.SkinObject.EnableFilling( "PNG9000", "PNG9001", "PNG9002" );
				m_item.SkinObject.FireSkinChanged();
			}
		}

		protected virtual void CreateTextElement( ref string itemText, int index )
		{
			SkinControl control = new SkinControl( m_item, VirtualType.EOther, null );
			control.ItemIndex = index;
			control.SkinObject.VirtualHeight = 19;

			SkinObjectNew skinObject = new SkinObjectNew( control );
			
			skinObject.SetMarginals( 0, 0, 0, 0 );
			skinObject.TextHorizontalAlignement = StringAlignment.Near;
			skinObject.TextVerticalAlignement = StringAlignment.Center;
			skinObject.IsCheckingUsed = false;
			skinObject.Text = itemText;
			string[] fcol = new string[]{ "COLOR5001", "COLOR7002", "COLOR7002", "COLOR7002" };
			skinObject.SetFontColors( fcol );
			skinObject.FireSkinChanged();
			control.AddObject( skinObject );

			control.VirtualWidth = m_item.ColumnHeader.AvgColumnWidth;
			control.VirtualHeight = m_item.VirtualHeight;
			m_item.AddControl( control );
		}

		protected void UpdateSortList( string[] texts, ref List<CommandItem> buttons, ref VirtualItem item )
		{
			List<string> list = new List<string>();
			if( m_bUseCheckbox )
				list.Add( "" );
			
			list.AddRange( texts );
				
			if( buttons != null )
			{
				int nButtons = buttons.Count;
				for( int i = 0; i < nButtons - 1; i++ )
				{
					string btnText = (string) buttons[ i ].Object;
					if( btnText != null )
						list.Add( "1" );
					else
						list.Add( "0" );

					int index = list.Count - 1;
					m_buttonIndexes.Add( index );
				}

				try
				{
					string state = (string) buttons[ nButtons - 1 ].Object;
					list.Add( state );
				}
				catch( Exception )
				{
					//The buttons might not have state, just let go.
				}
			}

			string[] newTexts = list.ToArray();
		}

		public virtual void AddOverlayIconToColumn( int columnIndex, System.Drawing.Bitmap icon )
		{
			int index = 0;
			foreach( SkinControl control in m_item.Controls )
			{
				if( control.Type == VirtualType.EOther )
				{
					if( index == columnIndex && !control.IsOverlayIcon )
					{
						control.IsOverlayIcon = true;
						control.OverlayIconBitmap = icon;
					}
					index++;
				}
			}
		}

		public virtual void AddOverlayIconToColumn( int columnIndex )
		{
			System.Drawing.Bitmap icon = this.m_mainForm.SkinLoader.GetBitmap( "PNG10002" );
			this.AddOverlayIconToColumn( columnIndex, icon );
		}

		private void CreateCheckbox()
		{
			SkinControl checkbox = new SkinControl( m_item, VirtualType.ECheckbox, null );
			checkbox.SkinObject.RedrawOnStateChange = true;
			checkbox.SkinObject.SetMarginals( 0, 0, 0, 0 );

			SkinObjectNew skinObject = new SkinObjectNew( checkbox );
			skinObject.RedrawOnStateChange = true;
			skinObject.IsCheckingUsed = true;
			skinObject.EnableMultistate( new string[] { "PNG9034", "PNG9035", "PNG9036", "PNG9034", "PNG9037" } );
			skinObject.FireSkinChanged();
			checkbox.AddObject( skinObject );

			m_item.AddControl( checkbox );
		}

		protected virtual void AddButton( CommandItem cmdItem )
		{
			string text = (string) cmdItem.Object;

			if( text != null )
			{
				SkinControl button = new SkinControl( m_item, VirtualType.EButton, cmdItem );
				button.SkinObject.RedrawOnStateChange = true;
				button.Text = (string) cmdItem.Object;

                SkinObjectNew skinObject = new SkinObjectNew( button );

				skinObject.SetMarginals( 0, 0, 0, 0 );
				skinObject.IsCheckingUsed = false;
				skinObject.TextHorizontalAlignement = StringAlignment.Center;
				skinObject.TextVerticalAlignement = StringAlignment.Center;
				skinObject.Text = (string) cmdItem.Object;
				skinObject.RedrawOnStateChange = true;
				skinObject.DrawMode = DrawMode.ETile;
				skinObject.EnableMultistate( new string[] { "PNG9078", "PNG9079", "PNG9080", "PNG9081", "PNG9082", "PNG9083", "PNG9084", "PNG9085", "PNG9086", "PNG9078", "PNG9079", "PNG9080" } );
				skinObject.FireSkinChanged();

				skinObject.VirtualWidth = 100;

				button.AddObject( skinObject );
				m_item.AddControl( button );
			}
		}

		protected virtual void AddRemoveNotification( CommandItem cmdItem )
		{
			SkinControl button = new SkinControl( m_item, VirtualType.EButton, cmdItem );
			button.SkinObject.RedrawOnStateChange = true;
			button.SkinObject.Text = "Remove notification";

			SkinObjectNew skinObject = new SkinObjectNew( button );
			skinObject.IsHyperlink = true;
			skinObject.SetMarginals( 0, 0, 0, 0 );
			skinObject.IsCheckingUsed = false;
			skinObject.TextHorizontalAlignement = StringAlignment.Near;
			skinObject.TextVerticalAlignement = StringAlignment.Center;
			skinObject.Text = "Remove notification";
			skinObject.RedrawOnStateChange = true;
			skinObject.DrawMode = DrawMode.ENone;

			skinObject.VirtualWidth = 200;
			skinObject.VirtualHeight = 19;

			button.AddObject( skinObject );
			m_item.AddControl( button );
		}

		protected void RecalculateDetailsPanel()
		{
			int x, y;
			int width, height;
			int panelHeight;

			x = this.ClientRectangle.Left;
			y = m_detailsPanelY;

			width = this.DisplayRectangle.Width;
			panelHeight = 95;
			if( y + panelHeight > this.DisplayRectangle.Bottom )
				y = this.m_detailsPanelY - panelHeight - 19;

			if( this.m_verScroll.Visible )
				width -= m_verScroll.Width;

			height = panelHeight;

			this.m_detailsPanel.Recalculate( x, y, width, height );
		}

		private AldavoError CreateDetailsPanel()
		{
			m_detailsPanel = new SkinTextPanel( m_parentPanel, "Information not available." );
			m_detailsPanel.SkinOptions.IsBorders = true;
			m_detailsPanel.SkinOptions.SetMarginals( 8, 8, 0, 0 );
			m_detailsPanel.Visible = false;
			m_detailsPanel.SkinOptions.DrawMode = DrawMode.ENormal;

			m_detailsPanel.SkinOptions.SetSaveBehind( true );
			m_detailsPanel.SkinOptions.SetTransparent( false );

			m_detailsPanel.SkinOptions.EnableGradient( "COLOR4002", "COLOR4003" );
			m_detailsPanel.SkinOptions.GradientMode = LinearGradientMode.Vertical;
			m_detailsPanel.SkinOptions.GradientType = GradientType.ELinearTwoColors;

			m_detailsPanel.SkinOptions.SetFontColor( "COLOR5001" );
			m_detailsPanel.SkinOptions.Alpha = 1.0f;

			m_detailsPanel.SkinOptions.SetFontColor( "COLOR5001" );

			m_detailsPanel.SkinOptions.FireSkinChanged();

			this.Controls.Add( m_detailsPanel );
			
			return AldavoError.ENone;
		}

		private void InitializeSkinning()
		{
			m_skinOptions.SetTransparent( false );
			m_skinOptions.SetSaveBehind( false );
			m_skinOptions.EnableGradient( "COLOR4002", "COLOR4003" );
			m_skinOptions.GradientMode = LinearGradientMode.Vertical;
			m_skinOptions.GradientType = GradientType.ELinearTwoColors;
			m_skinOptions.SetFontColor( "COLOR5001" );
			m_skinOptions.IsBorders = true;
			m_skinOptions.SetMarginals( 0, 0, 0, 0 );
		}

		private void InitializeScrollbars()
		{
			m_verScroll = new VScrollBar();
			m_horScroll = new HScrollBar();

			m_verScroll.Scroll += new ScrollEventHandler( m_verScroll_Scroll );
			m_verScroll.VisibleChanged += new EventHandler( m_verScroll_VisibleChanged );
			m_horScroll.Scroll += new ScrollEventHandler( m_horScroll_Scroll );
			m_horScroll.VisibleChanged += new EventHandler( m_horScroll_VisibleChanged );

			m_verScroll.Dock = DockStyle.Right;
			m_horScroll.Dock = DockStyle.Bottom;

			this.Controls.Add( m_horScroll );
			this.Controls.Add( m_verScroll );
		}

		private void m_horScroll_VisibleChanged( object sender, EventArgs e )
		{
			if( m_horScroll.Visible )
				this.m_horScrollHeight = m_horScroll.Height;
			else
				this.m_horScrollHeight = 0;
		}

		private void m_verScroll_VisibleChanged( object sender, EventArgs e )
		{
			if( m_verScroll.Visible )
				this.m_verScrollWidth = m_verScroll.Width;
			else
			{
				m_verScroll.Value = m_verScroll.Minimum;

				m_virtualX = 0;
				m_virtualY = 0;
				m_topItemIndex = 0;

				this.m_verScrollWidth = 0;
			}
		}

		protected void UpdateControlPositions( int index )
		{
			int nControls = m_controls.Count;
			for( int i = index + 1; i < nControls; i++ )
			{
				m_controls[ i ].PositionY -= m_item.VirtualHeight;
				m_controls[ i ].ItemIndex -= 1;

				if( m_controls[ i ].Backcolor == Color.FromArgb( 200, 230, 230, 230 ) )
				{
					m_controls[ i ].Backcolor = Color.FromArgb( 200, 255, 255, 255 );
				}
				else
				{
					m_controls[ i ].Backcolor = Color.FromArgb( 200, 230, 230, 230 );
				}
			}

			m_topItemIndex--;
            m_itemCount--;
			m_virtualHeight -= m_item.VirtualHeight;

			if( m_itemCount <= 0 )
			{
				m_virtualHeight = 0;
				m_virtualWidth = this.ClientRectangle.Width;
			}
			
			if( m_topItemIndex < 0 )
				m_topItemIndex = 0;

			int value = VirtualY;
			value -= m_item.VirtualHeight;
			if( value < 0 )
				value = 0;
			VirtualY	     = value;
		}

		protected void AddVirtualItem( List<string> absolutePath, string[] itemTexts, ref List<CommandItem> buttons )
		{
			int itemHeight = m_item.VirtualHeight;
			int y = m_itemCount * itemHeight;
			m_itemCount++;

			VirtualItem virtualItem = new VirtualItem( this, y, ref m_item, ref itemTexts, ref buttons );
			virtualItem.CheckStatusChangedEvent += new CheckStatusChanged( item_CheckStatusChangedEvent );
			virtualItem.ActiveStatusChangedEvent += new ActiveStatusChanged( item_ActiveStatusChangedEvent );
			virtualItem.AddCommandsToButtons( ref buttons );
			virtualItem.AbsolutePath = absolutePath;

			if( m_itemCount % 2 == 0 )
			{
				virtualItem.Backcolor = Color.FromArgb( 200, 230, 230, 230 );
			}
			else
			{
				virtualItem.Backcolor = Color.FromArgb( 200, 255, 255, 255 );
			}

			virtualItem.Tag = itemTexts[ 0 ];

			virtualItem.VirtualHeight = itemHeight;
			m_controls.Add( virtualItem );

			m_virtualHeight += m_item.VirtualHeight + m_item.SkinObject.TopMarginal + m_item.SkinObject.BottomMarginal;

			virtualItem.CommandEvent += new Command( item_CommandEvent );

			if( buttons != null )
			{
				CommandItem cItem = new CommandItem();
				cItem.Object = m_itemCount.ToString();
				buttons.Add( cItem );
			}

			virtualItem.VirtualWidth = m_item.VirtualWidth;
		}

		private void item_ActiveStatusChangedEvent( Object sender, bool isActive )
		{
			if( isActive )
				m_virtualHeight += 100;
			else
				m_virtualHeight -= 100;
			
			this.Invalidate( true );
			this.Update();
		}

		private void item_CheckStatusChangedEvent( bool checkState, int itemBottom )
		{
			FireCheckStatusChangedEvent( checkState, itemBottom );
		}

		public void SetButtonVisible( ECommandNumber cmdNumber, bool visible, HistoryData h )
		{
			this.m_historyData = h;
			this.m_cmdNumber = cmdNumber;
			VirtualItem item = this.m_controls.Find( FindWithHistoryData );

			if( item != null )
			{
				VirtualControl control = item.Controls.Find( FindControlWithHistoryData );

				if( control != null )
					control.IsVisible = visible;
			}
		}

		public void SetButtonVisible( ECommandNumber cmdNumber, bool visible, string path )
		{
            m_path = path;
            m_cmdNumber = cmdNumber;
            VirtualItem item = m_controls.Find( this.FindWithString );
			if( item != null )
			{
				VirtualControl control = item.Controls.Find( FindControlWithString );
				if( control != null )
					control.IsVisible = visible;
			}
		}

		public void ClearCheckedItems()
		{
			for( int i = 0; i < m_checkedItems.Count; i++ )
				m_checkedItems[ i ].IsChecked = false;
			m_checkedItems.Clear();
		}

		private bool FindWithHistoryData( VirtualItem item )
		{
			try
			{
				if( ( (HistoryData) item.DataTag ).Key.Equals( m_historyData.Key ) )
				{
					return true;
				}
				return false;
			}
			catch( Exception )
			{
				return false;
			}
		}

        private bool FindWithString( VirtualItem item )
        {
            try
            {
                if( ((string)item.DataTag).Equals( m_path ) )
                {
                    return true;
                }
                return false;
            }
            catch( Exception )
            {
                return false;
            }
        }

		public bool FindControlWithHistoryData( VirtualControl control )
		{
			try
			{
				if( ( (string) control.CmdItem.Object2 ).Equals( m_historyData.Key )
					&& control.CmdItem.CommandNumber.Equals( m_cmdNumber ) )
				{
					return true;
				}
				return false;
			}
			catch( Exception )
			{
				return false;
			}
		}

        public bool FindControlWithString( VirtualControl control )
        {
            try
            {
                if( ((string)control.CmdItem.Object2).Equals( m_path )
                    && control.CmdItem.CommandNumber.Equals( m_cmdNumber ) )
                {
                    return true;
                }
                return false;
            }
            catch( Exception )
            {
                return false;
            }
        }

		public void FireCursorChanged( Cursor cursor )
		{
			if( this.CursorChangedEvent != null )
				this.CursorChangedEvent( cursor );
		}
	}
}
