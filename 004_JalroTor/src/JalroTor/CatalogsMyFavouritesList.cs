/*
 * Shows catalog favourites as icon-and-title entries in at most two row containers, and turns a
 * click on one into expanding the matching node in the catalog tree. Engine commands arrive
 * through a main-form event, are marshalled to the UI thread with Invoke, and then either rebuild
 * the whole list from a favourites collection or append a single favourite. When a reload yields
 * no entries, one prompt item is shown instead, and the next favourite added removes it first. The
 * first two favourites each create a row, and later ones alternate between those rows, steered by
 * m_bToUpRow.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Common;

using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Configuration10;
using Aldavo.Common.DataTypes.Preminet20;
using Aldavo.Common.Queueing;

namespace JalroTor
{
	public class CatalogsMyFavouritesList : SkinObjectGroup
	{
		///////////////////////////////////////////////////////////////////////////////
		//	Members
		///////////////////////////////////////////////////////////////////////////////
		private CatalogsMyFavouritesSubPanel	m_parent		= null;
		/// <summary>
		/// Prompt item shown while the list is empty; CreateTextObject builds it once and later
		/// empty loads reuse it.
		/// </summary>
		private SkinItem						m_addItem		= null;
		/// <summary>
		/// Picks the row for the next favourite once two rows exist: true means Controls[0], false
		/// means Controls[1], and it flips on every such add.
		/// </summary>
		private bool m_bToUpRow						            = true;

		///////////////////////////////////////////////////////////////////////////////
		public CatalogsMyFavouritesList( CatalogsMyFavouritesSubPanel parent )
			:base( parent )
		{
			m_parent	= parent;
			BorderStyle	= BorderStyle.None;

			SetStyle(ControlStyles.ResizeRedraw,true);

			//Set Color And GradientEffect
			m_skinOptions.SetTransparent( false );
			m_skinOptions.SetSaveBehind( true );
			m_skinOptions.IsBorders = true;
			m_skinOptions.EnableGradient( "COLOR4002", "COLOR4003" );
			m_skinOptions.GradientMode	= LinearGradientMode.Vertical;
			m_skinOptions.GradientType = GradientType.ELinearTwoColors;
			m_skinOptions.SetFontColor("COLOR5001");
            m_skinOptions.EnableImage("PNG5000");
			m_skinOptions.FireSkinChanged();

			// The engine event is handled through OnEngineEvent, which marshals onto this
			// control's thread before the list is touched.
			m_skinOptions.MainForm.EngineCommandReceivedEvent += new MainForm.EngineCommandDispatchHandler(OnEngineEvent);
		}

		///////////////////////////////////////////////////////////////////////////////
		~CatalogsMyFavouritesList()
		{

		}

		///////////////////////////////////////////////////////////////////////////////
		public AldavoError AddFavorites( IFavorites favorites )
		{
			Dictionary<string, IFavorite> tempDict			= favorites.GetFavorites();
			Dictionary<string, IFavorite>.Enumerator enu	= tempDict.GetEnumerator();

			// Clearing first makes this a full reload rather than a merge; favourites are then
			// added in the dictionary's enumeration order.
			ClearList( false );
			while( enu.MoveNext() )
			{
				IFavorite favorite = enu.Current.Value;

				AddFavorite( favorite );
			}

			// Nothing was added, so the prompt item becomes the only content.
			if( ItemCount == 0 )
			{
				CreateTextObject();
				AddObject( m_addItem );
			}

			return AldavoError.ALDAVO_NO_ERROR;
		}

		private void CreateTextObject()
		{
			// Building the prompt only once keeps repeated empty loads from creating a second
			// prompt item.
			if ( m_addItem != null )
				return;

			m_addItem = new SkinItem( this, "", 0 );
			m_addItem.SkinOptions.SetMarginals(8,14,0,0);
			m_addItem.SkinOptions.SetTransparent( true );
			m_addItem.SkinOptions.SetSaveBehind( false );

			SkinTextPanel	skinTextPanel	= new SkinTextPanel( m_addItem, m_skinOptions.MainForm.Lang.GetString("CatalogsPanel.Favourites.AddQuickLinks"), 10 );
			skinTextPanel.UsedFont			= new Font("Nokia Sans",10.0f,FontStyle.Bold);
			skinTextPanel.TextVerticalAlignement = StringAlignment.Near;
			skinTextPanel.TextHorizontalAlignement = StringAlignment.Near;
			skinTextPanel.SkinOptions.TopMarginal = 0;
			skinTextPanel.SkinOptions.LeftMarginal = 4;
			skinTextPanel.SkinOptions.BottomMarginal = 0;
			skinTextPanel.Recalculate(8,14,100,50);

			m_addItem.AddObject( skinTextPanel );
		}

		///////////////////////////////////////////////////////////////////////////////
		public AldavoError AddFavorite( IFavorite favorite )
		{
			SkinItem skinItem			        = null;
			CatalogNode favoriteEntity          = (CatalogNode)favorite.Tag;

			// Removing the prompt and resetting m_itemCount to 0 makes the branch below create a
			// fresh first row instead of reusing the prompt as row 0.
			if( Controls.Contains( m_addItem ) )
			{
				Controls.Remove( m_addItem );
				m_itemCount = 0;
			}

			// Favourites that carry no tree node get one built from their folder id, catalog URI
			// and namespace, flagged as a favourites node so a click can still hand it to the tree
			// view.
			if( favoriteEntity == null )
			{
				favoriteEntity = new CatalogNode();
				((TreeNode<string,EntityRef>)favoriteEntity).Key = favorite.FolderID;
				favoriteEntity.Catalog = new Catalog20( "" );
				((BaseCatalog)favoriteEntity.Catalog).UriAddress = favorite.CatalogURI;
				((BaseCatalog)favoriteEntity.Catalog).Namespace = favorite.CatalogNamespace;
				favoriteEntity.IsFavoritesNode = true;
			}

			SetDisplayRectLocation( 0, 0 );

			// Example: with rows created while fewer than two items exist, favourites 1 and 2 each
			// get a new row, favourite 3 goes to Controls[0] and clears m_bToUpRow, favourite 4
			// goes to Controls[1], and favourite 5 returns to Controls[0].
			if( m_itemCount < 2 )
			{
				skinItem				= new SkinItem( this, 0 );
				skinItem.SkinOptions.SetTransparent( true );
				skinItem.SkinOptions.SetSaveBehind( false );
			}
			else if( m_bToUpRow )
			{
				m_bToUpRow = false;
				skinItem = (SkinItem)Controls[0];
			}
			else
			{
				m_bToUpRow = true;
				skinItem = (SkinItem)Controls[1];
			}

			// Both the icon button and the title panel carry the node in Tag, and both click
			// events route to HandleItemClick.
			SkinButton skinButton				= new SkinButton( skinItem, "", 0, 0, 50, 50, ButtonId.EImage, favoriteEntity.Catalog.Id );
			skinButton.Tag                      = favoriteEntity;
			skinButton.SkinOptions.SetMarginals(8,16,0,0);
			skinButton.IsHandCursorUsed			= true;
			skinButton.SetIcon( favorite.Icon );
			skinButton.SkinButtonClickedEvent	+= new SkinButtonClicked(skinButton_SkinButtonClickedEvent);

			skinItem.AddObject( skinButton );

			SkinTextPanel skinTextPanel			= new SkinTextPanel( skinItem, favorite.UserTitle );
			skinTextPanel.SkinOptions.SetMarginals(14,16,0,0);
			skinTextPanel.Tag               	= favoriteEntity;
			skinTextPanel.StrechHorizontal		= false;
			skinTextPanel.IsHyperlink			= true;
			skinTextPanel.SkinTextPanelClickedEvent	+= new SkinTextPanelClicked(textPanel_SkinTextPanelClickedEvent);
			skinTextPanel.Height				= skinButton.Height;
			skinTextPanel.Width					= 100;
			skinTextPanel.TextVerticalAlignement = StringAlignment.Near;
			skinTextPanel.TextHorizontalAlignement = StringAlignment.Near;

			skinItem.AddObject(skinTextPanel);

			// Moves the title panel to the last child index of its row whenever it is not already
			// there.
			int button1Pos = skinItem.Controls.GetChildIndex(skinTextPanel);
			if(button1Pos != skinItem.Controls.Count - 1)
			{
				skinItem.Controls.SetChildIndex(skinTextPanel,skinItem.Controls.Count - 1);
			}

			// Only newly created rows are attached here; reused rows are already children of this
			// list.
			if(m_itemCount < 2 )
				AddObject( skinItem );

			return AldavoError.ALDAVO_NO_ERROR;
		}

		///////////////////////////////////////////////////////////////////////////////
		public AldavoError RemoveItem( string id )
		{
			RemoveObject( id );

			return AldavoError.ALDAVO_NO_ERROR;
		}

		///////////////////////////////////////////////////////////////////////////////
		public override AldavoError Initialize()
		{
			return AldavoError.ALDAVO_NO_ERROR;
		}

		///////////////////////////////////////////////////////////////////////////////
		// A wrapper function that invokes a delegate (threading technique)
		private void OnEngineEvent(CommandItem cmdItem, IEngine engine, ISettings settings)
		{
			// Any exception from Invoke, such as the control having no handle yet or already being
			// disposed, is swallowed, so that command is dropped for this list.
			try
			{
				CommandDelegate d = new CommandDelegate(OnEngine);
				// Invoke blocks the calling thread until OnEngine has finished on the UI thread.
				Invoke(d, new object[]{ cmdItem, engine, settings});				
			}
			catch( Exception )
			{
			}
		}

		///////////////////////////////////////////////////////////////////////////////
		private void OnEngine(CommandItem cmdItem, IEngine engine, ISettings settings)
		{
			// Other command numbers are ignored; each handled command is followed by Recalculate
			// so the new rows are laid out.
			switch (cmdItem.CommandNumber)
			{
				case ECommandNumber.CMD_LOAD_FAVORITES:
				{
					AddFavorites((IFavorites)cmdItem.Object);
					Recalculate();
					break;
				}
				case ECommandNumber.CMD_ADD_FAVORITE:
				{
					AddFavorite((IFavorite)cmdItem.Object);
					Recalculate();
					break;
				}
			}
		}

		///////////////////////////////////////////////////////////////////////////////
		private AldavoError textPanel_SkinTextPanelClickedEvent( object sender, CmdObject cmdObject, object data )
		{
			return HandleItemClick( sender, cmdObject, data );
		}

		///////////////////////////////////////////////////////////////////////////////
		private AldavoError skinButton_SkinButtonClickedEvent( object sender, CmdObject cmdObject, object data )
		{
			return HandleItemClick( sender, cmdObject, data );
		}

        ///////////////////////////////////////////////////////////////////////////////
        private AldavoError HandleItemClick( object sender, CmdObject cmdObject, object data )
		{
            // Reaches the tree view through the sub-panel's parent, records the favourite's key,
            // clears LastExpanded and then expands the node.
            CatalogNode node        = (CatalogNode)cmdObject.Tag;
			m_parent.m_parent.CatalogsTreeSubPanel.CatalogsTreeView.FavoritesNodeKey = ((TreeNode<string,EntityRef>)node).Key;
			m_parent.m_parent.CatalogsTreeSubPanel.CatalogsTreeView.LastExpanded = null;
			m_parent.m_parent.CatalogsTreeSubPanel.CatalogsTreeView.ExpandNode(node); 
			return AldavoError.ALDAVO_NO_ERROR;
		}
	}
}
