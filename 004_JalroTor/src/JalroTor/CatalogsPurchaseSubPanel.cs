/*
 * Hosts a multi-step purchase payment panel with Back, Next and Cancel buttons along its bottom
 * edge, placed to the right of the catalog tree. What Next does depends on the payment panel's
 * current step: on the payment-info step it asks the parent to create a purchase, on the
 * confirmation step it sends the purchase and dims both buttons, and on any other step it moves
 * forward. Cancel returns to the item list or the home view and moves up from the current node to
 * the nearest ancestor that can be shown. Device add and remove commands from the main form affect
 * the Next button only while the payment panel requires a connection. Initialize creates the
 * buttons and the payment panel, so it must run before the other methods.
 */
using System.Windows.Forms;
using System.Drawing;
using System;
using System.Collections.Generic;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Preminet20;
using Aldavo.Common.Queueing;
using System.Text;

namespace JalroTor
{
	public class CatalogsPurchaseSubPanel : SkinPanel
	{
		/// <summary>
		/// Recalculate reads this to place the panel beside the tree; the navigation methods use it
		/// to switch views.
		/// </summary>
		public CatalogsPanel		m_parent;

		private SkinButton			m_buttonNext;
		private SkinButton			m_buttonBack;
		private SkinButton			m_buttonCancel;

		private CatalogsPurchasePaymentPanel		m_catalogsPurchasePaymentPanel;

		/// <summary>
		/// The node being bought. SetCatalogNode sets it, the Next handler sends it as the
		/// CmdObject Tag, and ReturnToList starts its upward walk from it.
		/// </summary>
		private Aldavo.Common.DataTypes.Preminet20.CatalogNode m_currentCatalogNode;

		// Constructor
		public CatalogsPurchaseSubPanel(CatalogsPanel parent) : base(parent.GetMainForm())
		{
			m_parent = parent;
			this.BorderStyle = BorderStyle.None;

			this.SetStyle(ControlStyles.ResizeRedraw, true);
			this.Dock = DockStyle.None;
            
            m_skinOptions.SetTransparent(false);
			m_skinOptions.SetSaveBehind(true);

			this.SkinOptions.EnableGradient("COLOR4002", "COLOR4003");
			this.SkinOptions.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.SkinOptions.GradientType = GradientType.ELinearTwoColors;

			this.SkinOptions.SetFontColor("COLOR5001");
			
			this.SkinOptions.TopMarginal = 16;
			this.SkinOptions.LeftMarginal = 16;
			this.SkinOptions.BottomMarginal = 16;
			this.SkinOptions.RightMarginal = 16;

			this.SkinOptions.IsBorders = true;

			this.SkinOptions.MainForm.UICommandReceivedEvent += new MainForm.CommandDispatchHandler(MainForm_CommandReceivedEvent);

			this.Visible = false;
		}

		/// <summary>
		/// Acts only on the active device. If that device is connected, Next is enabled exactly
		/// when the payment input is valid. If it is not connected and the step is select-payment
		/// or confirmation, a modal dialog asks the user to reconnect and Next is dimmed. In other
		/// steps the buttons are left unchanged.
		/// </summary>
		public void OnDeviceAdded(IDevice deviceAdded)
		{
			IDevice activeDevice = this.SkinOptions.MainForm.ActiveDevice;

			if(deviceAdded.Equals(activeDevice))
			{
				if(deviceAdded.IsConnected)
				{
					if (m_catalogsPurchasePaymentPanel.CheckInputValidity())
					{
						this.SetNextButtonEnabledState(true);
					} 
					else 
					{
						this.SetNextButtonEnabledState(false);
					}
				}
				else
				{
					if (m_catalogsPurchasePaymentPanel.CurrentPanel == PanelId.ESelectPayment ||
						m_catalogsPurchasePaymentPanel.CurrentPanel == PanelId.EConfirmation)
					{
						MessageDlg messageDlg = new MessageDlg(this.SkinOptions.MainForm,this.SkinOptions.MainForm.Lang.GetString("ErrorMsg.SMSPurchase.ReconnectDevice"));
						messageDlg.ShowDialog();
					
						this.SetNextButtonEnabledState(false);
					}
				}
			}
		}

		/// <summary>
		/// Like OnDeviceAdded, except that a connected active device enables Next without checking
		/// the input.
		/// </summary>
		public void OnDeviceRemoved(IDevice deviceRemoved)
		{
			IDevice activeDevice = this.SkinOptions.MainForm.ActiveDevice;

			if(deviceRemoved.Equals(activeDevice))
			{
				if(deviceRemoved.IsConnected)
				{
					this.SetNextButtonEnabledState(true);
				}
				else
				{
					if (m_catalogsPurchasePaymentPanel.CurrentPanel == PanelId.ESelectPayment ||
						m_catalogsPurchasePaymentPanel.CurrentPanel == PanelId.EConfirmation)
					{
						MessageDlg messageDlg = new MessageDlg(this.SkinOptions.MainForm,this.SkinOptions.MainForm.Lang.GetString("ErrorMsg.SMSPurchase.ReconnectDevice"));
						messageDlg.ShowDialog();
					
						this.SetNextButtonEnabledState(false);
					}
				}
			}
		}

		/// <summary>
		/// Stores the node and passes it to the payment panel; the payment panel's result is
		/// returned.
		/// </summary>
		public AldavoError SetCatalogNode(CatalogNode catalogNode)
		{
			AldavoError err = AldavoError.ENoError;

			m_currentCatalogNode = new CatalogNode();

			m_currentCatalogNode = catalogNode;
			err = m_catalogsPurchasePaymentPanel.SetItemEntity(catalogNode);

			return err;
		}

		public void UpdateLocalizations(LocalizationProvider localizer)
		{
			m_buttonBack.Text = localizer.GetString("CatalogsPanel.Button.Back");
			m_buttonCancel.Text = localizer.GetString("Global.Button.Cancel");
			m_buttonNext.Text = localizer.GetString("CatalogsPanel.Button.Next");
		}

		public AldavoError PaymentMethodsReceived(Dictionary<string, IPaymentMethods> paymentMethods)
		{
			AldavoError err = AldavoError.ENoError;

			m_catalogsPurchasePaymentPanel.PaymentMethodsReceived(paymentMethods);
			
			return err;
		}

		/// <summary>
		/// Dims Next and Back before the first step is shown. A null node keeps the node set
		/// earlier. The method returns whatever the payment panel's GoToFirstPanel returns.
		/// </summary>
		public AldavoError GoToFirstPanel(CatalogNode node, bool bShowPurchaseOptions)
		{
			AldavoError err = AldavoError.ENoError;

			this.m_buttonNext.SetObjectState(ObjectState.EDimmed);
			this.m_buttonBack.SetObjectState(ObjectState.EDimmed);

			if (node != null)
			{
				this.SetCatalogNode(node);
				m_catalogsPurchasePaymentPanel.SetItemEntity(node);
			}
			err = m_catalogsPurchasePaymentPanel.GoToFirstPanel(bShowPurchaseOptions);

			return err;
		}

		/// <summary>
		/// Same as the other overload, but it also hands the chosen purchase option to the payment
		/// panel together with the node.
		/// </summary>
		public AldavoError GoToFirstPanel(PurchaseOption purchaseOption,CatalogNode node, bool bShowPurchaseOptions)
		{
			AldavoError err = AldavoError.ENoError;

			this.m_buttonNext.SetObjectState(ObjectState.EDimmed);
			this.m_buttonBack.SetObjectState(ObjectState.EDimmed);

			if (node != null)
			{
				this.SetCatalogNode(node);
				m_catalogsPurchasePaymentPanel.SetItemEntity(purchaseOption,node);
			}
			err = m_catalogsPurchasePaymentPanel.GoToFirstPanel(bShowPurchaseOptions);

			return err;
		}

		/// <summary>
		/// Clears the payment list, puts the parent back in its basic view and collapses the whole
		/// catalog tree.
		/// </summary>
		public AldavoError GoToCatalogBrowsingView()
		{
			AldavoError err = AldavoError.ENoError;

			this.m_catalogsPurchasePaymentPanel.ClearList();

			m_parent.GoToCatalogBasicView();

			m_parent.CatalogsTreeSubPanel.CatalogsTreeView.CollapseAll();

			return err;
		}

		/// <summary>
		/// Both button setters go through SetButtonEnabledState, so Enabled and the skin state
		/// always change together.
		/// </summary>
		public void SetBackButtonEnabledState(bool enabledState)
		{
			SetButtonEnabledState(ButtonBack, enabledState);
		}

		public void SetNextButtonEnabledState(bool enabledState)
		{
			SetButtonEnabledState(ButtonNext, enabledState);
		}
		#region SkinPanel members
		/// <summary>
		/// The header comes first because its height sets HeaderHeight. The buttons' constructor
		/// positions are temporary, since Recalculate moves them to the bottom-right corner.
		/// Localized texts are applied again once the language subscription is in place.
		/// </summary>
		public override AldavoError Initialize()
		{
			AldavoError err = AldavoError.ENoError;

			m_panelHeader = new BigSkinPanelHeader(this, "");

			m_panelHeader.Initialize();

			this.SkinOptions.HeaderHeight = m_panelHeader.Height;
			m_panelHeader.SkinOptions.SetFontColor("COLOR5000");
			this.Controls.Add(m_panelHeader);

			m_buttonBack = new SkinButton(this,"Back",0,200,100,50,ButtonId.EBack);
			m_buttonBack.Text = this.SkinOptions.MainForm.Lang.GetString("CatalogsPanel.Button.Back");
			m_buttonBack.Initialize();
			m_buttonBack.SkinOptions.FireSkinChanged();

			m_buttonBack.SkinButtonClickedEvent += new SkinButtonClicked(m_buttonBack_SkinButtonClickedEvent);

			// for spacing purposes
			m_buttonBack.SkinOptions.TopMarginal = 16;
			m_buttonBack.SkinOptions.LeftMarginal = 8;
			m_buttonBack.SkinOptions.RightMarginal = 16;

			m_buttonNext = new SkinButton(this,"Next",0,200,100,50,ButtonId.ENext);
			m_buttonNext.Text = this.SkinOptions.MainForm.Lang.GetString("CatalogsPanel.Button.Next");
			m_buttonNext.Initialize();
			m_buttonNext.SkinOptions.FireSkinChanged();

			m_buttonNext.SkinButtonClickedEvent += new SkinButtonClicked(m_buttonNext_SkinButtonClickedEvent);

			// for spacing purposes
			m_buttonNext.SkinOptions.TopMarginal = 16;
			m_buttonNext.SkinOptions.LeftMarginal = 8;
			m_buttonNext.SkinOptions.RightMarginal = 16;

			m_buttonCancel = new SkinButton(this,"Cancel",0,200,100,50,ButtonId.ECancel);
			m_buttonCancel.Text = this.SkinOptions.MainForm.Lang.GetString("Global.Button.Cancel");
			m_buttonCancel.Initialize();
			m_buttonCancel.SkinOptions.FireSkinChanged();

			m_buttonCancel.SkinButtonClickedEvent += new SkinButtonClicked(m_buttonCancel_SkinButtonClickedEvent);

			// for spacing purposes
			m_buttonCancel.SkinOptions.TopMarginal = 16;
			m_buttonCancel.SkinOptions.LeftMarginal = 8;
			m_buttonCancel.SkinOptions.RightMarginal = 16;

			m_catalogsPurchasePaymentPanel = new CatalogsPurchasePaymentPanel(this);
			m_catalogsPurchasePaymentPanel.Initialize();
			this.Controls.Add(m_catalogsPurchasePaymentPanel);

			this.Controls.Add(m_buttonBack);
			this.Controls.Add(m_buttonNext);
			this.Controls.Add(m_buttonCancel);

			// localization
			this.SkinOptions.MainForm.Lang.LanguageEvents += new LocalizationProvider.LanguageNotificationCallback(OnLanguageChange);
			this.UpdateLocalizations(this.SkinOptions.MainForm.Lang);

			return err;
		}

		/// <summary>
		/// Fills the parent's height minus the top and bottom margins. Example: with a client width
		/// of 600 and buttons 100 wide, Back goes to 600 - 300 - 48 = 252, Next to 368 and Cancel
		/// to 484, leaving a gap of 16 between buttons and 16 at the right edge. The row sits 16
		/// above the client bottom.
		/// </summary>
		public override AldavoError Recalculate()
		{
			AldavoError err = AldavoError.ENoError;

			SkinForm skinForm = this.GetMainForm();

			if (skinForm != null && m_parent != null)
			{
				CatalogsPanel parent = m_parent;

				Rectangle rc = parent.ClientRectangle;
		
				int x = parent.CatalogsTreeSubPanel.Right + m_skinOptions.LeftMarginal;
				int y = rc.Top + m_skinOptions.TopMarginal;
		
				int width = rc.Width - x - m_skinOptions.RightMarginal;
				int height = rc.Height - m_skinOptions.TopMarginal - m_skinOptions.BottomMarginal;

				this.Location = new Point(x,y);
                this.Width = width;
				this.Height = height;

				base.Recalculate();

				int pX = 0;
				int pY = 0;

				// The current values are very raw est at best
				if (m_buttonBack != null)
				{
					Rectangle r = this.ClientRectangle;
					pY = this.ClientRectangle.Bottom - m_buttonBack.Height - 16;
					pX = r.Right - (m_buttonBack.Width * 3) - 48;

					m_buttonBack.Location = new Point(pX,pY);
					pX += m_buttonBack.Width + 16;
				}

				if (m_buttonNext != null)
				{
					m_buttonNext.Location = new Point(pX,pY);
					pX += m_buttonNext.Width + 16;
				}

				if (m_buttonCancel != null)
				{
					m_buttonCancel.Location = new Point(pX,pY);
				}

				if (m_catalogsPurchasePaymentPanel != null)
				{
					m_catalogsPurchasePaymentPanel.Recalculate();
				}
			}
			return err;
		}

		public override Bitmap GetParentBehind()
		{
			return m_parent.GetBehind();
		}
        #endregion
		#region DeviceConnectivity event members
		/// <summary>
		/// Reacts to device add and remove only while the payment panel needs a connection; the
		/// command's Object is cast to IDevice.
		/// </summary>
		private void MainForm_CommandReceivedEvent(global::Common.CommandItem cmdItem)
		{
			ECommandNumber cmdNum = cmdItem.CommandNumber;
			switch (cmdNum)
			{
				case ECommandNumber.EAddDevice:
						if(true == m_catalogsPurchasePaymentPanel.IsConnectionRequired)
						{
							OnDeviceAdded((IDevice)cmdItem.Object);
						}
						break;
				case ECommandNumber.ERemoveDevice:
						if(true == m_catalogsPurchasePaymentPanel.IsConnectionRequired)
						{
							OnDeviceRemoved((IDevice)cmdItem.Object);
						}
						break;
				default:
						break;
			}
		}

		private void OnLanguageChange(LocalizationProvider localizer)
		{
			UpdateLocalizations(localizer);
		}
        #endregion

		#region Button members
		private AldavoError m_buttonCancel_SkinButtonClickedEvent(object sender, CmdObject cmdObject, object data)
		{
			return this.ReturnToList();
		}

		/// <summary>
		/// Hides this panel, clears the payment panel's warning, connection requirement and list,
		/// clears the item list and hides the detail panel. It then shows the home item panel or
		/// the catalog item panel, depending on UsingHomeView. Next it finds the node to list
		/// again: it starts at the current node's parent and keeps moving up past item references
		/// and nodes that may not be shown. That node fills whichever list is visible; if there is
		/// no current node, null is passed.
		/// </summary>
		public AldavoError ReturnToList()
		{
			this.Visible = false;

			m_catalogsPurchasePaymentPanel.DisableWarning();
			m_catalogsPurchasePaymentPanel.IsConnectionRequired = false;
			this.m_catalogsPurchasePaymentPanel.ClearList();
			this.m_parent.CatalogsItemSubPanel.ClearList();
			m_parent.CatalogsItemDetailSubPanel.Visible = false;
			if(m_parent.UsingHomeView)
			{
				this.SkinOptions.MainForm.m_homePanel.HomeBGItemSubPanel.ClearList();
				this.SkinOptions.MainForm.m_homePanel.HomeBGItemSubPanel.Visible = true;
			} 
			else
			{
				this.m_parent.CatalogsItemSubPanel.Visible = true;
			}

			// haetaan viimeinen sallittu takaisin paluulinkki.
			CatalogNode node = new CatalogNode();
			node = (CatalogNode)m_currentCatalogNode;

			if(node != null)
			{
				// Starts at the parent so the item being bought is never the list target.
				node = (CatalogNode)node.ParentNode; // NOTE: ei voi osoittaa tuotteeseen, joka on listassa!
				while( ((CatalogNode)node).Value.Type.Equals(EntityTypes.ItemRef) || !IsShowingAllowed(node))
				{
					node = (CatalogNode)node.ParentNode;
				}
			}

			if(m_parent.UsingHomeView)
			{
				this.SkinOptions.MainForm.m_homePanel.HomeBGItemSubPanel.UpdateList(node);
			}
			else
			{
				this.m_parent.CatalogsItemSubPanel.UpdateList(node);
			}

			this.m_catalogsPurchasePaymentPanel.CreditCardConfirmationList.Visible = false;

			return AldavoError.ENoError;
		}

		private AldavoError m_buttonNext_SkinButtonClickedEvent(object sender, CmdObject cmdObject, object data)
		{
			// hanskataan laskenta eri lla kuin muut nkymt
			if (PanelId.ESelectPaymentInfo == m_catalogsPurchasePaymentPanel.CurrentPanel)
			{
				CmdObject cmdObj = new CmdObject();

				cmdObj.Tag = this.m_currentCatalogNode;

				// A purchase selected in the item list takes precedence over the payment panel's
				// purchase option key.
				if (null != this.m_parent.CatalogsItemSubPanel.CatalogsItemSubPanelList.SelectedPurchase)
				{   
					m_parent.CreatePurchase(cmdObj, this.m_parent.CatalogsItemSubPanel.CatalogsItemSubPanelList.SelectedPurchase);
				} 
				else
				{
					m_parent.CreatePurchase(cmdObj, m_catalogsPurchasePaymentPanel.PurchaseOptionKey);
				}
			}
			else if (PanelId.EConfirmation == m_catalogsPurchasePaymentPanel.CurrentPanel)
			{
				// varmistaa oston
				m_catalogsPurchasePaymentPanel.SendPurchase();
				// Both buttons are dimmed after sending, so neither can be pressed again on the
				// confirmation step.
				SetBackButtonEnabledState(false);
				SetNextButtonEnabledState(false);
			}
			else 
			{
				// vain siirtyy seuraavalle panelille
				m_catalogsPurchasePaymentPanel.NextPanel();
			}

			return AldavoError.ENoError;
		}

		/// <summary>
		/// Only steps the payment panel back; which step is current is tracked inside the payment
		/// panel.
		/// </summary>
		private AldavoError m_buttonBack_SkinButtonClickedEvent(object sender, CmdObject cmdObject, object data)
		{
			m_catalogsPurchasePaymentPanel.PrevPanel();

			return AldavoError.ENoError;

		}
		#endregion
		/// <summary>
		/// Returns true unless the node's entity has subscribable content with child accessibility,
		/// in which case the Viewable flag decides. If the entity, content or accessibility is
		/// missing, the answer stays true.
		/// </summary>
		private bool IsShowingAllowed(Aldavo.Common.DataTypes.Preminet20.CatalogNode node)
		{
			bool retFlag = true;
			Aldavo.Common.DataTypes.Preminet20.DataEntity entity = node.GetEntity();
			Aldavo.Common.DataTypes.Preminet20.SubscribableContent subscr = null;

			if (entity != null)
			{
				subscr = entity.SubscribableContent;
			}
			Aldavo.Common.DataTypes.Preminet20.ChildAccessibility childAccess = null;
			if (subscr != null)  
			{
				childAccess = subscr.ChildAccessibility;
			}
			if (childAccess != null)                        
			{
				retFlag = childAccess.Viewable;
			}

			return retFlag;
		}
		
		/// <summary>
		/// private utility function.
		/// </summary>
		private void SetButtonEnabledState(SkinButton button, bool enabledState)
		{
			button.Enabled = enabledState;
			if (enabledState)
			{
				button.SetObjectState(ObjectState.ENormal);
			} 
			else
			{
				button.SetObjectState(ObjectState.EDimmed);
			}
		}

		#region visible member methods
		public CatalogsPurchasePaymentPanel CatalogsPurchasePaymentPanel
		{
			get	{ return this.m_catalogsPurchasePaymentPanel; }
			set {m_catalogsPurchasePaymentPanel = value; }
		}

		public SkinButton ButtonNext
		{
			get	{ return this.m_buttonNext; }
		}

		public SkinButton ButtonBack
		{
			get	{ return this.m_buttonBack;	}
		}

		public Aldavo.Common.DataTypes.Preminet20.CatalogNode CurrentCatalogNode
		{
			get {return m_currentCatalogNode;}
		}

		public SkinButton ButtonCancel
		{
			get { return this.m_buttonCancel; }
		}
		#endregion
	}
}
