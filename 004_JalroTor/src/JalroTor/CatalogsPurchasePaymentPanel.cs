/*
 * Runs a step-by-step purchase flow inside a catalog sub panel. It shows the payment methods
 * received for a catalog item as radio buttons and builds input fields from each method's query
 * definitions. It then validates those fields, shows an optional disclaimer and a read-only
 * confirmation, enqueues purchase commands on the main form and shows the result. NextPanel and
 * PrevPanel move the m_currentPanel state between payment selection, disclaimer, confirmation and
 * receipt, while PaymentMethodsReceived and GoToFirstPanel reset it. Command results come back
 * through handlers attached to each CommandItem, which move to the UI thread before touching
 * controls. Device commands update a connected flag that, together with m_bConnectionRequired,
 * decides whether the warning shows and whether Next is enabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using Aldavo.Common;
using Common;
using Aldavo.Common.Queueing;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Configuration10;
using Aldavo.Common.DataTypes.Preminet20;

using System.Security.Cryptography.X509Certificates;

using JalroTor;

using Timer = System.Windows.Forms.Timer;   

namespace JalroTor
{
	/// <summary>
	/// Lives inside a CatalogsPurchaseSubPanel, whose Next, Back and Cancel buttons it relabels and
	/// enables; that parent's own m_parent is used to reach the item sub panel list and the catalog
	/// browse view. Initialize must run before most other methods, because it creates the child
	/// controls they use.
	/// </summary>
	public class CatalogsPurchasePaymentPanel : SkinPanel
	{
		#region Fields

        /// <summary>
        /// Common data for one generated query field. Key becomes the input control's Name, which
        /// GetResponseData matches against response keys; Label is the caption; ReadOnly decides
        /// whether edit handlers are attached.
        /// </summary>
        protected class QueryItemProperties
        {
            public string Key; // Unique key to identify instance.
            public string Label;
            public bool ReadOnly;
        }

        /// <summary>
        /// Text field settings: Password masks input with '*', Numeric adds the digit key filter
        /// (only when not read-only), TextType tells CheckInputValidity which rule to apply, and
        /// Value is the initial text.
        /// </summary>
        private class QueryTextBoxProperties : QueryItemProperties
        {
            public bool Password;
            public bool Numeric;
            public TextBoxType TextType;
            public string Value;
        }

        /// <summary>
        /// Combo field settings with nothing beyond the shared fields; the options are added
        /// afterwards through PopulateOptionQueryItem.
        /// </summary>
        private class QueryComboBoxProperties : QueryItemProperties
        {
        }

        /// <summary>
        /// Step of the flow that NextPanel and PrevPanel switch on; it starts at payment selection.
        /// </summary>
        private PanelId                     m_currentPanel = PanelId.ESelectPayment;
        /// <summary>
        /// Set by textBox_KeyDown for any key outside the allowed set and read by textBox_KeyPress
        /// for the same keystroke, which then drops the character; one flag is shared by all
        /// numeric boxes.
        /// </summary>
        private bool                        m_nonNumberic;
        /// <summary>
        /// Owning sub panel. Its buttons are driven from here, and its own m_parent is used to
        /// reach the item sub panel list and the catalog browse view.
        /// </summary>
        public CatalogsPurchaseSubPanel     m_parent;

		/// <summary>
		/// Shows the item being bought and the warning line; its bottom edge anchors the
		/// disclaimer, the radio group and the confirmation list in Recalculate.
		/// </summary>
		private CatalogsPaymentItemList	    m_paymentItemList;
        /// <summary>
        /// Holds either the payment method buttons with their query fields or, after
        /// ShowFolderPurchaseOptions, one button per folder purchase option.
        /// </summary>
        private SkinButtonGroup             m_radioBtnGroup;

        /// <summary>
        /// Read-only summary of the entered query values, filled by FillPurchaseConfirmation and
        /// visible only on the confirmation step.
        /// </summary>
        private SkinObjectGroup             m_creditCardConfirmationList;
        private SkinRadioButton             m_smsRadioBtn;
        private SkinRadioButton             m_creditcardRadioBtn;
        private SkinRadioButton             m_accountRadioBtn;
        private SkinRadioButton             m_subscriptionRadioBtn;
        private SkinRadioButton             m_directRadioBtn;
        private SkinRadioButton             m_customRadioBtn;
        
        /// <summary>
        /// Key of the checked payment method button, such as "sms" or "creditcard"; SendPurchase
        /// switches on it and writes it into the payment interface.
        /// </summary>
        private string                      m_selectedPaymentMethod;
        /// <summary>
        /// Payment data of the checked method, taken from the button's Tag; SendPurchase returns at
        /// once while it is null.
        /// </summary>
        private IPaymentMethods             m_paymentInterface;
        private CatalogNode                 m_node;
        /// <summary>
        /// Key of the checked button, used to find that button again for validation and
        /// confirmation; folder purchase option buttons write it as well.
        /// </summary>
        private string                      m_purchaseOptionKey;
        /// <summary>
        /// True when the flow started from folder purchase options; the receipt handlers clear it
        /// and may ask the item list to show the node's items.
        /// </summary>
        private bool                        m_bShowPurchaseOptions;
        /// <summary>
        /// Outcome of the last purchase command, written by the result handlers and read when
        /// NextPanel reaches its receipt branch.
        /// </summary>
        private bool                        m_bPurchaseSuccesfull;
        /// <summary>
        /// True from GoToFirstPanel until the receipt step finishes; IsSMSPurchaseOngoing reports
        /// false outside that window.
        /// </summary>
        private bool                        m_bIsPurchaseOngoing;
        /// <summary>
        /// Whether the current selection needs the device connected. It is set true for SMS or
        /// secure content and reset to false on each new payment selection and in GoToFirstPanel.
        /// EnableWarning shows nothing while it is false.
        /// </summary>
        private bool                        m_bConnectionRequired;
        /// <summary>
        /// Last known connection state of the active device, updated from device commands; together
        /// with m_bConnectionRequired it can block Next.
        /// </summary>
        private bool                        m_bIsActiveDeviceConnected;

        /// <summary>
        /// Disclaimer of the selected method; non-empty text adds a disclaimer step between payment
        /// selection and confirmation.
        /// </summary>
        protected RichTextBox               m_disclaimerText;
        #endregion

		#region Ctor

		/// <summary>
		/// Sets the skin look and 16-pixel margins, then subscribes to the main form's UI commands
		/// so that device events reach this panel; child controls are created later in Initialize.
		/// </summary>
		public CatalogsPurchasePaymentPanel( CatalogsPurchaseSubPanel parent ) : base( parent.GetMainForm() )
		{
            this.m_parent = parent;

			BorderStyle = BorderStyle.None;
            AutoScroll = false;
            SetStyle(ControlStyles.ResizeRedraw, true);
            Dock = DockStyle.None;

            m_skinOptions.SetTransparent(false);
            m_skinOptions.SetSaveBehind(true);
            m_skinOptions.EnableGradient("COLOR4002", "COLOR4003");
            m_skinOptions.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            m_skinOptions.GradientType = GradientType.ELinearTwoColors;
            m_skinOptions.SetFontColor("COLOR5001");

            m_skinOptions.TopMarginal    = 16;
            m_skinOptions.BottomMarginal = 16;
            m_skinOptions.LeftMarginal   = 16;
            m_skinOptions.RightMarginal  = 16;
            m_skinOptions.IsBorders      = true;

            m_skinOptions.MainForm.UICommandReceivedEvent += new MainForm.CommandDispatchHandler(MainForm_CommandReceivedEvent);
		}

        ~CatalogsPurchasePaymentPanel()
        {
            // Removes the language callback added in Initialize; a newly built delegate for the
            // same target and method detaches the one added earlier.
            m_skinOptions.MainForm.Lang.LanguageEvents -= new LocalizationProvider.LanguageNotificationCallback(OnLanguageChange);
        }

		#endregion

		#region Methods

        /// <summary>
        /// Checks whether or not secure DRM content needs to be protected
        /// this sets m_bConnectionRequied if the current selection is
        /// secure.
        /// </summary>
        /// <returns>Returns true if content is secure DCF and protected.</returns>
        public bool CheckIfContentIsSecure()
        {
            // Only ever sets the flag to true; callers reset m_bConnectionRequired to false
            // beforehand so that an earlier secure item does not carry over.
            bool result = false;

            // check whether content is secure or not
            DataEntity entity = this.m_parent.CurrentCatalogNode.GetEntity();
            // A node without an entity counts as not secure.
            if (null != entity)
            {
                string mime = entity.DownloadableContent.Mime;
                // A substring match on the OMA DRM MIME prefix: "application/vnd.oma.drm.content"
                // matches, "image/jpeg" does not, and a null MIME counts as not secure.
                if (null != mime
                    && mime.Contains("application/vnd.oma.drm"))
                {
                    this.m_bConnectionRequired = true;
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Invokes commands for purchase sending.
        /// </summary>
        public void SendPurchase()
        {
            // panel must have supported payment method interface
            if ( m_paymentInterface == null )
            {
                return;
            }

            // One command per purchase; the handler attached here receives that command's result.
            CommandItem cmdItem = new CommandItem();
            
            // Setup send command
            switch ( m_selectedPaymentMethod )
            {
                // SMS first sends the SMS request carrying the SMS details and the payment
                // interface; on success OnSMSSendExecutedEvent enqueues the download descriptor
                // command itself.
                case "sms":

					cmdItem.CommandNumber = ECommandNumber.EMSARequest;
					cmdItem.CommandExecutedEvent += new CommandItem.CommandExecutedEventHandler(OnSMSSendExecutedEvent);
					cmdItem.Object        = GetSMSDetails();
                    cmdItem.Object2       = m_paymentInterface;
                    break;

                // The other listed methods go straight to download descriptor processing, with the
                // payment interface as payload.
                case "creditcard":
                case "custom":
                case "account":
                case "direct":
                    cmdItem.CommandNumber = ECommandNumber.EOMADownloadDescriptorProcess;
                    cmdItem.Object        = m_paymentInterface;
                    cmdItem.CommandExecutedEvent += new CommandItem.CommandExecutedEventHandler(OnPurchaseCommandExecutedEvent);
                    break;
            }

			// The chosen key is stored on the payment interface before enqueuing, so the command
			// processing sees which method was picked.
			this.m_paymentInterface.PaymentMethod = this.m_selectedPaymentMethod;
            m_skinOptions.MainForm.EnqueueCommand(cmdItem);
        }

        /// <summary>
        /// Check whether DL phone is connected or not.
        /// If it is disconnected, enable warning text indicating that a phone is needed to
        /// connect for this purchase.
        /// </summary>
        /// <param name="activeDevice">Current Active device</param>
        public void OnActiveDeviceChanged(IDevice activeDevice)
        {
            // The warning appears only if the current selection also requires a connection; see
            // EnableWarning.
            if (activeDevice.IsConnected)
            {
                DisableWarning();
				m_bIsActiveDeviceConnected = true;
            }
            else
            {
                EnableWarning();
				m_bIsActiveDeviceConnected = false;
            }
        }

        public bool CheckInputValidity()
        {
            // Validates the query fields of the currently selected method through the private
            // overload.
            return CheckInputValidity(m_paymentInterface);
        }

        public void OnDeviceAdded(IDevice deviceAdded)
        {
            IDevice activeDevice = m_skinOptions.MainForm.ActiveDevice;
            // Events for devices other than the active one are ignored.
            if (deviceAdded.Equals(activeDevice))
            {
                if(deviceAdded.IsConnected)
                {
                    DisableWarning();
					m_bIsActiveDeviceConnected = true;
                }
                else
                {
                    EnableWarning();
					m_bIsActiveDeviceConnected = false;
                }
            }
        }

        public void OnDeviceRemoved(IDevice deviceRemoved)
        {
            IDevice activeDevice = m_skinOptions.MainForm.ActiveDevice;

            // A detached device reporting itself not connected takes the else branch and raises
            // the warning.
            if (deviceRemoved.Equals(activeDevice))
            {
                if (deviceRemoved.IsConnected)
                {
                    DisableWarning();
					m_bIsActiveDeviceConnected = true;
                }
                else // Device Detach
                {
                    EnableWarning();
					m_bIsActiveDeviceConnected = false;
                }
            }
        }

        public void DisableWarning()
        {
            // Does nothing before Initialize creates the item list.
            if (m_paymentItemList != null)
            {
                m_paymentItemList.DisableWarning();
            }
        }

        private void EnableWarning()
        {
            // Enable warning message only if currently selected item
            // requires connection.
            if (m_paymentItemList != null && m_bConnectionRequired)
            {
                // Passes a count of zero, whereas CheckInputValidity passes the number of invalid
                // fields.
                m_paymentItemList.EnableWarning(0);
            }
        }

        public void UpdateLocalizations(LocalizationProvider localizer)
        {
            // Called from Initialize and on every language change; the direct button keeps the
            // text that PaymentMethodsReceived gives it.
            base.m_panelHeader.Text = localizer.GetString("CatalogsPanel.Purchase.Header");

            m_smsRadioBtn.Text              = localizer.GetString("Purchase.PaymentMethod.Button.SMS");
            m_subscriptionRadioBtn.Text     = localizer.GetString("Purchase.PaymentMethod.Button.Subscription");
            m_accountRadioBtn.Text          = localizer.GetString("Purchase.PaymentMethod.Button.Account");
            m_creditcardRadioBtn.Text       = localizer.GetString("Purchase.PaymentMethod.Button.CreditCard");
            m_customRadioBtn.Text           = localizer.GetString("Purchase.PaymentMethod.Button.Custom");
        }

        /// <summary>
        /// Rebuilds the payment selection from the received dictionary, keyed by method name. Each
        /// known key enables its prebuilt radio button and stores the payment data in the button's
        /// Tag. For credit card and custom it also generates the query fields under the button.
        /// Keys not in the switch add no button.
        /// </summary>
        public AldavoError PaymentMethodsReceived(Dictionary<string, IPaymentMethods> paymentMethods)
        {
            AldavoError err = AldavoError.ENoError;
            // Starts from an empty group so that buttons from an earlier item do not remain.
            m_radioBtnGroup.Controls.Clear();

            this.DisableAllRadioBtns();
            this.Visible = true;
            Recalculate();
            this.DisableWarning();
            // Next stays disabled until a button is checked, apart from the automatic custom case
            // below.
            this.m_parent.SetNextButtonEnabledState(false);
            // Sets m_bConnectionRequired when the current item's content is DRM protected.
            this.CheckIfContentIsSecure();

            // Receives the query count of the last method whose fields were built, because
            // FillPurchaseOptionInfo resets it to zero on each call.
            int queryCount = 0; // For custom and credit card ony
            foreach (KeyValuePair<string, IPaymentMethods> dict in paymentMethods)
            {
                IPaymentMethods payMethods     = dict.Value;
                SkinRadioButton purchaseOption = null;

                switch (dict.Key)
                {
                    case "sms":

                        purchaseOption         = m_smsRadioBtn;
                        purchaseOption.Key     = dict.Key;
                        purchaseOption.Enabled = true;
                        m_radioBtnGroup.AddControl(purchaseOption);
                        break;

                    case "creditcard":
                        purchaseOption         = m_creditcardRadioBtn;
                        purchaseOption.Key     = dict.Key;
                        purchaseOption.SetObjectState(ObjectState.ENormal);
                        purchaseOption.Tag     = payMethods;
                        purchaseOption.Enabled = true;
                        m_radioBtnGroup.AddControl(purchaseOption);
                        FillPurchaseOptionInfo(payMethods, ButtonId.ECreditCardPurchase, ref queryCount);
                        break;

                    // Direct purchase is added disabled, showing a not-supported message in a 100
                    // by 40 button, so it is visible but cannot be chosen.
                    case "direct":
                        purchaseOption = m_directRadioBtn;
                        purchaseOption.Key     = dict.Key;
                        purchaseOption.SetObjectState(ObjectState.ENormal);
                        purchaseOption.Tag     = payMethods;
                        purchaseOption.Enabled = false;
                        purchaseOption.Text    = m_skinOptions.MainForm.Lang.GetString("ErrorMsg.DirectPurchaseNotSupported");
                        purchaseOption.TextVerticalAlignement = StringAlignment.Near;
                        purchaseOption.Size = new Size(100, 40);
                        m_radioBtnGroup.AddControl(purchaseOption);
                        break;

                    case "custom":
                        purchaseOption         = m_customRadioBtn;
                        purchaseOption.Key     = dict.Key;
                        purchaseOption.SetObjectState(ObjectState.ENormal);
                        purchaseOption.Tag     = payMethods;
                        purchaseOption.Enabled = true;
                        m_radioBtnGroup.AddControl(purchaseOption);
                        FillPurchaseOptionInfo(payMethods, ButtonId.ECustomPurchase, ref queryCount);
                        break;
                }

                // Common to radio buttons.
                if (purchaseOption != null)
                {
                    // Tag is set again here for every added button, so SMS, which sets no Tag
                    // above, also carries its payment data;
                    // PurchaseOptionRadioBtn_CheckStateChangedEvent reads it back.
                    m_radioBtnGroup.Visible = true;
                    purchaseOption.SetObjectState(ObjectState.ENormal);
                    purchaseOption.Tag = payMethods;
                    purchaseOption     = null;
                }
            }

            // With a single method, its button is the group's only control and is preselected and
            // expanded, unless it is the disabled direct button.
            if (paymentMethods.Count == 1)
            {
                SkinRadioButton buttonToSelect = (SkinRadioButton)m_radioBtnGroup.Controls[0];
                if (buttonToSelect.Enabled)
                {
                    buttonToSelect.SetCheckState(true);
                    buttonToSelect.SetObjectState(ObjectState.EPushed);
                    buttonToSelect.Checked = true;
                    buttonToSelect.Expand();
                }
            }
            Recalculate();
            Invalidate(true);
            Update();

            // Repaints the first entry of the item list at once after the relayout.
            SkinItem item = (SkinItem)m_paymentItemList.Controls[0];
            item.Invalidate();
            item.Update();

            // Check if only one payment method exists and it is a noncellular purchase
            // without queries. In this case automatically continue to confirm panel.
            if (paymentMethods != null
                && 1     == paymentMethods.Count
                && true  == paymentMethods.ContainsKey("custom")
                && 0     == queryCount)
            {
                // Example: a dictionary holding only "custom" whose query produced no fields gives
                // queryCount 0. The state is set straight to confirmation, the purchase is sent
                // and NextPanel moves on to the receipt step. A hidden IMEI field still counts, so
                // it prevents this shortcut.
                m_paymentInterface         = paymentMethods["custom"];
                m_selectedPaymentMethod    = "custom";
                m_currentPanel             = PanelId.EConfirmation;

                this.HideRadioButtons();

                // SendPurchase must come after the interface and method assignments above, because
                // it reads both.
                this.SendPurchase();
                this.NextPanel();

                this.m_parent.SetNextButtonEnabledState(true);
            }

            return err;
        }

        /// <summary>
        /// Sets all content relevant to the first panel
        /// </summary>
        public AldavoError GoToFirstPanel(bool bShowPurchaseOptions)
        {
            base.m_panelHeader.Text                    = m_skinOptions.MainForm.Lang.GetString("CatalogsPanel.Purchase.Header");

            m_currentPanel                 = PanelId.ESelectPayment;
            Visible                        = true;
            // Reset before any new selection; CheckIfContentIsSecure and the SMS button set it
            // again when needed.
            m_bConnectionRequired          = false;
            DisableWarning();

            m_paymentItemList.Visible      = true;
            m_creditCardConfirmationList.Visible = false;
            // Marks the start of a purchase, which IsSMSPurchaseOngoing reports.
            m_bIsPurchaseOngoing           = true;
            m_disclaimerText.Visible       = false;

            // With purchase options shown, the buttons are replaced by one per folder purchase
            // option and the state becomes EPurchaseOptions, which none of NextPanel's branches
            // covers.
            if (bShowPurchaseOptions)
            {
                this.m_bShowPurchaseOptions = bShowPurchaseOptions;
                this.m_currentPanel         = PanelId.EPurchaseOptions;
                this.ShowFolderPurchaseOptions();
            }
            Recalculate();
            Invalidate();
            Update();

            // Update button texts to reflect right panel texts
            m_parent.ButtonNext.Text      = m_skinOptions.MainForm.Lang.GetString("CatalogsPanel.Button.Next");
            this.Name                     = "";
            m_parent.ButtonCancel.Visible = true;
            m_parent.ButtonBack.Visible   = true;
            // Back and Next start disabled; checking a button enables Next.
            m_parent.SetBackButtonEnabledState(false);
            m_parent.SetNextButtonEnabledState(false);
            return AldavoError.ENoError;
        }

        /// <summary>
        /// Takes all contols in a panel and sets them enabled or disabled.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="enabled"></param> 
        public void EnableControls(Control control, bool enabled)
        {
            // Walks the control tree recursively. Only TextBox and SkinComboBox controls are
            // toggled, so labels and buttons keep their state, and children of any control are
            // still visited.
            for (int i = 0; i < control.Controls.Count; i++)
            {
                if (control.Controls[i] is TextBox)
                {
                    control.Controls[i].Enabled = enabled;
                }
                if (control.Controls[i] is SkinComboBox)
                {
                    control.Controls[i].Enabled = enabled;
                }
                if (control.Controls[i].Controls.Count > 0)
                {
                    EnableControls(control.Controls[i], enabled);
                }
            }
        }

        /// <summary>
        /// Handles next button actions correctly depending on the current panel
        /// </summary>
        public PanelId NextPanel()
        {
            // Transitions: payment selection goes to the disclaimer when disclaimer text exists,
            // otherwise to confirmation if the fields are valid, and it stays put when they are
            // not. Disclaimer goes to confirmation, confirmation goes to the receipt, and the
            // receipt ends the flow. Any other state only gets the control enabling and repaint at
            // the end.
            m_disclaimerText.Visible = false;

            if (m_currentPanel == PanelId.ESelectPayment)
            {
                // If no disclaimer text exists then continue
                // to credit card confirmation page.
                if (m_disclaimerText != null && "" != m_disclaimerText.Text)
                {
                    m_disclaimerText.Visible       = true;
                    m_currentPanel                 = PanelId.EShowDisclaimer;
                    base.m_panelHeader.Text = m_skinOptions.MainForm.Lang.GetString("Disclaimer.Header");

                    m_parent.ButtonNext.Text       = m_skinOptions.MainForm.Lang.GetString("Disclaimer.Button.Accept");
                    Recalculate();

                    HideRadioButtons();
                    m_parent.SetBackButtonEnabledState(true);
                }
                else if (CheckInputValidity())
                {
                    m_currentPanel                 = PanelId.EConfirmation;
                    // FillPurchaseConfirmation copies the entered values into the payment
                    // interface's responses before building the summary, so the responses are
                    // filled by the time the purchase is sent.
                    FillPurchaseConfirmation(m_paymentInterface, m_purchaseOptionKey);
                    m_creditCardConfirmationList.Visible = true;
                    base.m_panelHeader.Text = m_skinOptions.MainForm.Lang.GetString("Purchase.Confirm.Header");

                    m_parent.ButtonNext.Text       = m_skinOptions.MainForm.Lang.GetString("Global.Button.Confirm");
                    Recalculate();

                    HideRadioButtons();
                    m_parent.SetBackButtonEnabledState(true);
                }
            }
            else if (m_currentPanel == PanelId.EShowDisclaimer)
            {
                // Accepting the disclaimer leads to the confirmation summary; the radio buttons
                // were hidden when the disclaimer was shown.
                m_currentPanel                 = PanelId.EConfirmation;

                FillPurchaseConfirmation(m_paymentInterface, m_purchaseOptionKey);
                m_creditCardConfirmationList.Visible = true;
                base.m_panelHeader.Text = m_skinOptions.MainForm.Lang.GetString("Purchase.Confirm.Header");

                m_parent.ButtonNext.Text       = m_skinOptions.MainForm.Lang.GetString("Global.Button.Confirm");
                Recalculate();

                m_parent.SetBackButtonEnabledState(true);
            }
            else if (m_currentPanel == PanelId.EConfirmation)
            {
                // On the receipt step the user can no longer go back or cancel, and Next becomes
                // Finish.
                m_parent.ButtonCancel.Visible  = false;
                m_parent.ButtonBack.Visible    = false;
                m_parent.ButtonNext.Text       = m_skinOptions.MainForm.Lang.GetString("CatalogsPanel.Button.Finish");
                m_currentPanel                 = PanelId.EReceipt;

                // The header is cleared here; the command result handlers set it again after
                // calling NextPanel.
                base.m_panelHeader.Text = "";

                m_creditCardConfirmationList.Visible = false;
                Recalculate();
            }
            else if (m_currentPanel == PanelId.EReceipt)
            {
                if (m_bPurchaseSuccesfull)
                {
                    SuccessfullPurchasePanel();
                }
                else
                {
                    PurchaseFailedPanel();
                }

                // Ends the flow: hides this panel, clears the buttons, marks no purchase as
                // ongoing and returns the parent to its list and the catalog view.
                this.Visible = false;

                m_parent.SetNextButtonEnabledState(true);
                m_radioBtnGroup.ClearList();
                m_bIsPurchaseOngoing = false;
                DisableAllRadioBtns();

                m_parent.ReturnToList();                
                m_parent.m_parent.GoToCatalogBrowsedView();

                Recalculate();
            }

            // Fields are disabled only on the confirmation step, so the values being confirmed
            // cannot change; every other step re-enables them.
            EnableControls(this, (PanelId.EConfirmation == m_currentPanel) ? false : true);
            Invalidate(true);
            Update();

            return m_currentPanel;
        }

        /// <summary>
        /// Handles back button actions correctly depending on the current panel
        /// </summary>
        public AldavoError PrevPanel()
        {
            AldavoError err = AldavoError.ENoError;
            // Next is relabelled first, because the confirmation and disclaimer steps changed its
            // text.
            m_parent.ButtonNext.Text = m_skinOptions.MainForm.Lang.GetString("CatalogsPanel.Button.Next");
            m_disclaimerText.Visible = false;

            // The receipt step returns to confirmation and marks the purchase as ongoing again.
            if (m_currentPanel == PanelId.EReceipt)
            {
                m_parent.SetNextButtonEnabledState(true);
                m_currentPanel               = PanelId.EConfirmation;
                m_bIsPurchaseOngoing         = true;
                base.m_panelHeader.Text = m_skinOptions.MainForm.Lang.GetString("Purchase.Confirm.Header");

                m_creditCardConfirmationList.Visible = true;
                Recalculate();
            }
            else if (m_currentPanel == PanelId.EConfirmation || m_currentPanel == PanelId.EShowDisclaimer)
            {
                m_parent.SetBackButtonEnabledState(false);
                m_currentPanel               = PanelId.ESelectPayment;
                m_creditCardConfirmationList.Visible = false;

                ShowRadioButtons();

                base.m_panelHeader.Text = m_skinOptions.MainForm.Lang.GetString("Purchase.PaymentMethod.Header");
                Recalculate();
            }

            EnableControls(this, (PanelId.EConfirmation == m_currentPanel) ? false : true);

            // Next is enabled here only when no device connection is required; otherwise it keeps
            // its current state.
            if (!m_bConnectionRequired)
            {
                m_parent.SetNextButtonEnabledState(true);
            }

            Invalidate(true);
            Update();
            return err;
        }

        /// <summary>
        /// Checks if SMS purchase is pending.
        /// </summary>
        /// <returns>Returns true if pending else false.</returns>
        public bool IsSMSPurchaseOngoing()
        {
            // False when no buttons were received, when the SMS button is disabled (SMS not
            // offered, or reset by DisableAllRadioBtns), or outside an ongoing purchase.
            if (m_radioBtnGroup.Controls.Count == 0
                || m_smsRadioBtn.Enabled == false
                || m_bIsPurchaseOngoing == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Clears all subscribed items populated in respective SkinObjectGroup.
        /// </summary>
        /// <returns>Returns no error</returns>
        public AldavoError ClearList()
        {
            AldavoError err = AldavoError.ENoError;

            // Each result overwrites err, so only the radio group's result is returned and the
            // confirmation list's result is not kept.
            err = m_paymentItemList.ClearList(false);
            err = m_radioBtnGroup.ClearList();
            m_creditCardConfirmationList.ClearList( false );
            
            return err;
        }

        /// <summary>
        /// Set CatalogNode for content item and sets the form correctly for purchase. 
        /// </summary>
        /// <param name="node">Catalog node representing the content item</param>
        /// <returns>No error</returns>
        public AldavoError SetItemEntity(CatalogNode node)
        {
            AldavoError err = AldavoError.ENoError;
            
            ShowRadioButtons();
            m_node              = node;
            err                 = m_paymentItemList.SetItemEntity(node);
            // The disclaimer is cleared for the new item, so NextPanel does not add a disclaimer
            // step left over from a previous selection.
            m_disclaimerText.Text = "";

            return err;
        }

        /// <summary>
        /// Set Purchase option for catalogs content item. 
        /// </summary>
        /// <param name="node">Catalog node representing the content item</param>
        /// <param name="option">Purchase Option of the content item</param>
        /// <returns>No error</returns>
        public AldavoError SetItemEntity(PurchaseOption option, CatalogNode node)
        {
            AldavoError err = AldavoError.ENoError;
            
            ShowRadioButtons();
            m_node              = node;
            err                 = m_paymentItemList.SetItemEntity(option, node);
            // Same as the other overload, but the item list also receives the chosen purchase
            // option.
            m_disclaimerText.Text = "";

            return err;
        }

        public override AldavoError Initialize()
        {
            AldavoError err = AldavoError.ENoError;

            // The header is created first, because its height is stored as HeaderHeight.
            this.m_panelHeader = new ThinSkinPanelHeader((SkinPanel)this, "Select payment method");
            m_panelHeader.Initialize();
            m_skinOptions.HeaderHeight = m_panelHeader.Height;
            m_panelHeader.SkinOptions.SetFontColor("COLOR5000");
            this.Controls.Add(m_panelHeader);

            m_paymentItemList = new CatalogsPaymentItemList(this);
            m_paymentItemList.Initialize();
            m_paymentItemList.SkinOptions.IsParentFilled = false;
            m_paymentItemList.SkinOptions.TopMarginal = 16;

            // The disclaimer box is created hidden and shown only by NextPanel when a selected
            // method has disclaimer text.
            m_disclaimerText = new RichTextBox();
            m_disclaimerText.Font = new System.Drawing.Font("Nokia Sans", 
                                                            10f, 
                                                            System.Drawing.FontStyle.Regular);
            m_disclaimerText.Visible = false;
            this.Controls.Add(m_disclaimerText);

            // The confirmation list scrolls and keeps a forced height, so long query lists fit in
            // the space under the item list.
            m_creditCardConfirmationList = new SkinObjectGroup(this);
            m_creditCardConfirmationList.Initialize();
            m_creditCardConfirmationList.SkinOptions.TopMarginal = 0;
            m_creditCardConfirmationList.SkinOptions.LeftMarginal = 16;
            m_creditCardConfirmationList.SkinOptions.BottomMarginal = 16;
            m_creditCardConfirmationList.SkinOptions.RightMarginal = 16;
            m_creditCardConfirmationList.SkinOptions.IsParentFilled = false;
            m_creditCardConfirmationList.SkinOptions.SetTransparent(true);
            m_creditCardConfirmationList.SkinOptions.SetSaveBehind(false);
            m_creditCardConfirmationList.Visible = false;
            m_creditCardConfirmationList.AutoScroll = true;
            m_creditCardConfirmationList.ForceHeight = true;

            // Starting geometry for the buttons, taken before any Recalculate. Each new button is
            // placed 25 plus the top margin lower, so with a margin of 16 the SMS, credit card,
            // account and subscription buttons are 41 pixels apart; direct and custom reuse the
            // subscription button's top.
            int left    = this.ClientRectangle.Left + m_skinOptions.LeftMarginal;
            int top     = m_paymentItemList.Bottom + m_skinOptions.TopMarginal;
            int width   = m_paymentItemList.Width;
            int height  = 125;

            m_radioBtnGroup             = new SkinButtonGroup( this );
            m_radioBtnGroup.AutoScroll  = true;
            m_radioBtnGroup.SkinOptions.LeftMarginal    = 16;
            m_radioBtnGroup.SkinOptions.TopMarginal     = 16;
            m_radioBtnGroup.SkinOptions.RightMarginal   = 16;
            m_radioBtnGroup.SkinOptions.BottomMarginal  = 16;
            m_radioBtnGroup.IdentifyWithObject = true;
            m_radioBtnGroup.Initialize();

            // Every button starts disabled and is enabled by PaymentMethodsReceived. All of them
            // share one check handler, which tells them apart by m_buttonId and Key.
            m_smsRadioBtn				                = new SkinRadioButton( m_radioBtnGroup, "SMS", left, top, width, height, ButtonId.ESMSPurchase );
            top += 25 + m_skinOptions.TopMarginal;
            m_smsRadioBtn.Enabled                       = false;
            m_smsRadioBtn.Checked                       = true;
            m_smsRadioBtn.CheckStateChangedEvent       += new CheckStateChanged( PurchaseOptionRadioBtn_CheckStateChangedEvent );
            
            m_creditcardRadioBtn				        = new SkinRadioButton( m_radioBtnGroup, "Credit card", left, top, width, height, ButtonId.ECreditCardPurchase );
            top += 25 + m_skinOptions.TopMarginal;
            m_creditcardRadioBtn.Enabled                = false;
            m_creditcardRadioBtn.CheckStateChangedEvent += new CheckStateChanged( PurchaseOptionRadioBtn_CheckStateChangedEvent );

            m_accountRadioBtn				            = new SkinRadioButton( m_radioBtnGroup, "Account", left, top, width, height, ButtonId.EAccountPurchase );
            top += 25 + m_skinOptions.TopMarginal;
            m_accountRadioBtn.Enabled                   = false;
            m_accountRadioBtn.CheckStateChangedEvent   += new CheckStateChanged( PurchaseOptionRadioBtn_CheckStateChangedEvent );
            
            m_subscriptionRadioBtn				        = new SkinRadioButton( m_radioBtnGroup, "Subscription", left, top, width, height, ButtonId.ESubscriptionPurchase );
            m_subscriptionRadioBtn.Enabled              = false;
            m_subscriptionRadioBtn.CheckStateChangedEvent += new CheckStateChanged( PurchaseOptionRadioBtn_CheckStateChangedEvent );
            
            m_directRadioBtn = new SkinRadioButton(m_radioBtnGroup, "Direct", left, top, width, height, ButtonId.EDirectPurchase);
            m_directRadioBtn.Enabled = false;
            m_directRadioBtn.CheckStateChangedEvent += new CheckStateChanged(PurchaseOptionRadioBtn_CheckStateChangedEvent);

            m_customRadioBtn = new SkinRadioButton(m_radioBtnGroup, "Custom", left, top, width, height, ButtonId.ECustomPurchase);
            m_customRadioBtn.Enabled = false;
            m_customRadioBtn.CheckStateChangedEvent += new CheckStateChanged(PurchaseOptionRadioBtn_CheckStateChangedEvent);

            // Add controls
            this.Controls.Add(m_radioBtnGroup);
            this.Controls.Add(m_paymentItemList);
            this.Controls.Add(m_creditCardConfirmationList);

            // Assign callback.
            m_skinOptions.MainForm.Lang.LanguageEvents += new LocalizationProvider.LanguageNotificationCallback(OnLanguageChange);
            UpdateLocalizations(m_skinOptions.MainForm.Lang);

            Invalidate(true);
            Update();
            return err;
        }

        public override AldavoError Recalculate()
        {
            AldavoError err = AldavoError.ENoError;

            // Nothing is laid out until the parent is known.
            if (m_parent != null)
            {
                // Example: a parent client area 600 wide with header height 30 and margins of 16
                // gives left 16, top 0+30+16 = 46 and width 600-16-16 = 568; with the Next
                // button's top at 500, the height is 500-46-16 = 438.
                Rectangle parentSize = m_parent.ClientRectangle;

                int left = parentSize.Left + m_skinOptions.LeftMarginal;
                int top = parentSize.Top + m_parent.SkinOptions.HeaderHeight + m_skinOptions.TopMarginal;
                int width = parentSize.Width - left - m_skinOptions.RightMarginal;
                int height = m_parent.ButtonNext.Top - top - m_skinOptions.BottomMarginal;

                Location = new Point(left, top);
                this.Width  = width;
                this.Height = height;

                base.Recalculate();

                if (m_paymentItemList != null)
                {
                    m_paymentItemList.Recalculate();
                }
                // The disclaimer fills the area from the item list's bottom to 16 pixels above
                // this panel's bottom, with 16-pixel side margins.
                if (m_disclaimerText != null && m_disclaimerText.Visible)
                {
                    int textLeft   = ClientRectangle.Left + 16;
                    int textTop    = m_paymentItemList.Bottom;
                    m_disclaimerText.Width = ClientRectangle.Width - 32;
                    m_disclaimerText.Height = ClientRectangle.Bottom - 16 - textTop;
                    m_disclaimerText.Location = new Point(textLeft, textTop);
                }
                if (m_radioBtnGroup != null)
                {
                    int radioLeft   = ClientRectangle.Left + m_radioBtnGroup.SkinOptions.LeftMarginal;
                    // The radio group sits under the disclaimer when that is visible, otherwise
                    // under the item list, and takes the remaining height.
                    int radioTop    = (m_disclaimerText == null || !m_disclaimerText.Visible) ?
                                        m_paymentItemList.Bottom  + m_radioBtnGroup.SkinOptions.TopMarginal :
                                        m_disclaimerText.Bottom + m_radioBtnGroup.SkinOptions.TopMarginal;
                    int radioWidth  = ClientRectangle.Width - radioLeft - m_radioBtnGroup.SkinOptions.RightMarginal;
                    int radioHeight = ClientRectangle.Bottom - radioTop - m_radioBtnGroup.SkinOptions.BottomMarginal;

                    m_radioBtnGroup.Recalculate(radioLeft, radioTop, radioWidth, radioHeight);
                }
                if (m_creditCardConfirmationList != null)
                {
                    // The confirmation list starts at the item list's bottom and is given the full
                    // client height; AutoScroll was enabled on it in Initialize.
                    int confirmListLeft = ClientRectangle.Left;
                    int confirmListTop = m_paymentItemList.Bottom;
                    int confirmListWidth = ClientRectangle.Width;
                    int confirmListHeight = ClientRectangle.Height;

                    m_creditCardConfirmationList.Recalculate(confirmListLeft, confirmListTop, confirmListWidth, confirmListHeight);
                }
            }

            return err;
        }

        public override Bitmap GetParentBehind()
        {
            // The background for save-behind drawing comes from the parent sub panel.
            return this.m_parent.GetBehind();
        }

        private void OnLanguageChange(LocalizationProvider localizer)
        {
            UpdateLocalizations(localizer);
        }

        private void textBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // KeyPress carries the typed character; setting Handled keeps it out of the box when
            // KeyDown flagged this keystroke.
            e.Handled = m_nonNumberic;
        }

        private void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Reset on every key so that one rejected key does not block later ones. Example: 5 or
            // NumPad5 leaves the flag false and the digit is typed, while A sets it and the
            // following KeyPress drops the character. Back, Tab, Delete, Home, End and the Left
            // and Right arrows are allowed.
            m_nonNumberic = false;

            if ((e.KeyCode < Keys.D0 || e.KeyCode > Keys.D9) &&
                (e.KeyCode < Keys.NumPad0 || e.KeyCode > Keys.NumPad9) &&
                e.KeyCode != Keys.Back && 
                e.KeyCode != Keys.Tab && 
                e.KeyCode != Keys.CapsLock &&
                e.KeyCode != Keys.End && 
                e.KeyCode != Keys.Home && 
                e.KeyCode != Keys.Left && 
                e.KeyCode != Keys.Right && 
                e.KeyCode != Keys.Delete && 
                e.KeyCode != Keys.NumLock
                
                )
            {
                m_nonNumberic = true;
            }
        }

        /// <summary>
        /// Handler for folder purchase option buttons, whose Tag is a PurchaseOption. The checked
        /// option becomes the item list's selected purchase, which OnPurchaseCommandExecutedEvent
        /// reads later; unchecking does nothing.
        /// </summary>
        private void radioBtn_CheckStateChangedEvent(object sender, bool checkState)
        {
            if (checkState)
            {
                this.m_purchaseOptionKey = ((SkinRadioButton)sender).Key;

                SkinRadioButton s    = (SkinRadioButton)sender;
                PurchaseOption opt   = (PurchaseOption)s.Tag;
                this.m_parent.m_parent.CatalogsItemSubPanel.CatalogsItemSubPanelList.SelectedPurchase = opt;
                m_parent.SetNextButtonEnabledState(true);
            }
        }

        private void textBox_TextChanged(object sender, EventArgs e)
        {
            bool buttonState = true;
            TextBox textbox  = sender as TextBox;
            // The Tag mirrors the text, because GetResponseData reads values from Tag and not from
            // Text.
            textbox.Tag      = textbox.Text;

            // Have to change back color to debug query editing correctly.
            textbox.BackColor = System.Drawing.Color.White;
            DisableWarning();

            // Next stays disabled while the selection needs a connection and the device is not
            // connected, even after the input changes.
            if (m_bConnectionRequired && !m_bIsActiveDeviceConnected)
            {
                buttonState = false;
            }
            m_parent.SetNextButtonEnabledState(buttonState);
        }

        private void optionCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool buttonState = true;
            SkinComboBox optCombo = sender as SkinComboBox;
            // The Tag holds the selected Option, which GetResponseData turns into the option's
            // Name.
            optCombo.Tag = optCombo.SelectedItem;

            // Have to change back color to debug query editing correctly.
            optCombo.BackColor = System.Drawing.Color.White;
            DisableWarning();

            if (m_bConnectionRequired && !m_bIsActiveDeviceConnected)
            {
                buttonState = false;
            }
            m_parent.SetNextButtonEnabledState(buttonState);
        }

        private void PurchaseOptionRadioBtn_CheckStateChangedEvent(Object sender, bool checkState)
        {
            bool nextState = false;
            if ( checkState )
            {
                // Handler for payment method buttons: the checked button's Tag holds its
                // IPaymentMethods and its Key holds the method name. Unchecking does nothing.
                SkinRadioButton radioBtn     = (SkinRadioButton)sender;
                m_paymentInterface           = ( IPaymentMethods )((SkinRadioButton)sender).Tag;
                m_purchaseOptionKey          = radioBtn.Key;
                m_selectedPaymentMethod      = radioBtn.Key;

                // Loads the method's disclaimer; when the method has none, the text already
                // present stays.
                SetDisclaimer(m_paymentInterface);

                switch(radioBtn.m_buttonId)
                {
                    // SMS always needs the device connected. Next is blocked only when an active
                    // device exists and is known to be disconnected; with no active device at all,
                    // Next is enabled.
                    case ButtonId.ESMSPurchase:
                        m_bConnectionRequired = true;
                        if (m_skinOptions.MainForm.ActiveDevice != null
                            && !m_bIsActiveDeviceConnected)
                        {
                            EnableWarning();
                            m_parent.SetNextButtonEnabledState(false);
                        }
                        else
                        {
                            DisableWarning();
                            m_parent.SetNextButtonEnabledState(true);
                        }
                        break;

                    case ButtonId.EDirectPurchase:
                        m_bConnectionRequired = false;
                        // CheckIfContentIsSecure sets m_bConnectionRequired back to true for DRM
                        // content, so nextState becomes false. Example: protected content with the
                        // device disconnected shows the warning and disables Next, while
                        // unprotected content or a connected device enables Next.
                        if (CheckIfContentIsSecure() && !m_bIsActiveDeviceConnected)
                        {
                            EnableWarning();
                            nextState = !m_bConnectionRequired;
                            m_parent.SetNextButtonEnabledState(nextState);
                        }
                        else
                        {
                            DisableWarning();
                            nextState = true;
                            m_parent.SetNextButtonEnabledState(nextState);
                        }
                        break;

                    // Credit card, account, subscription, custom and any other button follow the
                    // same rule as direct purchase.
                    case ButtonId.ECreditCardPurchase:
                    case ButtonId.EAccountPurchase:
                    case ButtonId.ESubscriptionPurchase:
                    case ButtonId.ECustomPurchase:
                    default:
                        m_bConnectionRequired = false;

                        if (CheckIfContentIsSecure() && !m_bIsActiveDeviceConnected)
                        {
                            EnableWarning();
                            nextState = !m_bConnectionRequired;
                            m_parent.SetNextButtonEnabledState(nextState);
                        }
                        else
                        {
                            DisableWarning();
                            nextState = true;
                            m_parent.SetNextButtonEnabledState(nextState);
                        }
                        break;
                }
            }
        }

        private void MainForm_CommandReceivedEvent(CommandItem cmdItem)
        {
            // Only the three device commands are handled, and each carries the IDevice as its
            // Object.
            switch (cmdItem.CommandNumber)
            {
                case ECommandNumber.EDeviceActiveChanged:
                    OnActiveDeviceChanged((IDevice)cmdItem.Object);
                    break;
                case ECommandNumber.EDeviceListDeviceAttached:
                    OnDeviceAdded((IDevice)cmdItem.Object);
                    break;
                case ECommandNumber.EDeviceListDeviceDetached:
                    OnDeviceRemoved((IDevice)cmdItem.Object);
                    break;
                default:
                    break;
            }
        }

        private void OnSMSSendExecutedEvent(CommandItem sender, object data)
		{
			// The handler may be attached to other commands; only the SMS request result is
			// handled.
			if (sender.CommandNumber != ECommandNumber.EMSARequest)
			{
				return;
			}

			// Results may arrive on a worker thread. The handler reruns itself on the UI thread
			// through Invoke, which blocks until that call returns, and then detaches from the
			// command.
			if (this.InvokeRequired)
			{
				this.Invoke(new CommandItem.CommandExecutedEventHandler(OnSMSSendExecutedEvent), new object[] { sender, data });
				sender.CommandExecutedEvent -= OnSMSSendExecutedEvent;
				return;
			}

			// On failure the general failure text, with an empty string filling its placeholder,
			// is shown in a dialog and as the header, and Next is re-enabled; the state does not
			// advance.
			if (sender.ErrorCode != AldavoError.ENoError)
			{
				m_bPurchaseSuccesfull = false;
                string messageText = string.Format(SkinOptions.MainForm.Lang.GetString("ErrorMsg.Failed.General"), "");

                MessageDlg dlg  = new MessageDlg(SkinOptions.MainForm, messageText);
                
                m_panelHeader.Text = SkinOptions.MainForm.Lang.GetString("ErrorMsg.Failed.General");

                dlg.ShowDialog();
				m_parent.SetNextButtonEnabledState(true);
			}
			else
			{
				// SMS Sending received, now start download descriptor sending
				// to route.
				CommandItem cmdItem = new CommandItem();
				// On success the purchase continues with the same download descriptor command the
				// other methods send directly, handled by OnPurchaseCommandExecutedEvent.
				cmdItem.CommandNumber = ECommandNumber.EOMADownloadDescriptorProcess;
				cmdItem.Object = m_paymentInterface;
				cmdItem.CommandExecutedEvent += new CommandItem.CommandExecutedEventHandler(OnPurchaseCommandExecutedEvent);

				// Maintain UI object model identical to XML's
			    m_paymentInterface.PaymentMethod = m_selectedPaymentMethod;
				m_skinOptions.MainForm.EnqueueCommand(cmdItem);
			}
		}

		private void OnPurchaseCommandExecutedEvent(CommandItem sender, object data)
        {
            // Same UI-thread hop as the SMS handler: rerun through Invoke, then detach from the
            // command.
            if (this.InvokeRequired)
            {
				this.Invoke(new CommandItem.CommandExecutedEventHandler(OnPurchaseCommandExecutedEvent), new object[] { sender, data });
				sender.CommandExecutedEvent -= OnPurchaseCommandExecutedEvent;
				return;
            }

			try
			{
                // Error path: messages from the payment interface's Error entries are joined with
                // ", ", so entries with texts A and B give "A, B", and inserted into the network
                // error text for the dialog.
                if (sender.ErrorCode != AldavoError.ENoError)
                {
                    IPaymentMethods payMethods = (IPaymentMethods)sender.Object;
                    m_bPurchaseSuccesfull = false;

                    string errorMsg = string.Empty;
                    if (payMethods.Error != null && payMethods.Error.Count > 0)
                    {
                        foreach (var entry in payMethods.Error)
                        {
                            if (!errorMsg.Equals(string.Empty))
                            {
                                errorMsg += ", ";
                            }
                            errorMsg += entry.Value.Message.BodyText.Value;
                        }
                    }

                    string errorText      = SkinOptions.MainForm.Lang.GetString("ErrorMsg.Network");
                    string messageContent = string.Format(errorText, errorMsg);
                    MessageDlg dlg        = new MessageDlg(SkinOptions.MainForm, messageContent);

                    // The header gets the same text without details. It is set again after
                    // NextPanel, whose confirmation branch clears the header.
                    m_panelHeader.Text = string.Format(errorText, string.Empty);

                    dlg.ShowDialog();
                    NextPanel();
                    m_panelHeader.Text = string.Format(errorText, string.Empty);
                }
                else
                {
                    // The flag is set before NextPanel, so its receipt branch, when reached, sees
                    // the outcome.
                    m_bPurchaseSuccesfull = true;
                    NextPanel();
                    m_panelHeader.Text = m_skinOptions.MainForm.Lang.GetString("Purchase.PurchaseComplete");

                    var purchase = m_parent.m_parent.CatalogsItemSubPanel
                                                    .CatalogsItemSubPanelList.SelectedPurchase;
                    // Info and free purchases are not forwarded. Any other selected purchase is
                    // sent as an entity send command carrying the catalog node and the purchase
                    // entity built by the grandparent panel.
                    if (null != purchase
                        && purchase.Purchase != Aldavo.Common.DataTypes.Preminet20.EPurchase.Info
                        && purchase.Purchase != Aldavo.Common.DataTypes.Preminet20.EPurchase.Free)
                    {
                        // send purchase to uploader.
                        var purchaseNode    = m_parent.CurrentCatalogNode;
                        var entity          = purchaseNode.GetEntity(); 
                        var purchaseEntity  = m_parent.m_parent.GetPurchaseEntity(entity, purchase);

                        CommandItem cmdItem = new CommandItem(ECommandNumber.EXMPPreminetEntitySend);
                        cmdItem.Object      = purchaseNode;
                        cmdItem.Object2     = purchaseEntity;
                        m_skinOptions.MainForm.EnqueueCommand(cmdItem);
                    }	
                }
                // Next is re-enabled on both the error path and the success path.
                m_parent.SetNextButtonEnabledState(true);
			}
            catch (Exception )
            { 
            }
        }

        private void SuccessfullPurchasePanel()
        {
            // Runs from NextPanel's receipt branch, after which the panel is hidden.
            m_panelHeader.Text = m_skinOptions.MainForm.Lang.GetString("Purchase.PaymentMethod.Header");

            m_parent.ButtonNext.Text = m_skinOptions.MainForm.Lang.GetString("CatalogsPanel.Button.Finish");
            m_parent.ButtonNext.Invalidate();
            m_parent.ButtonNext.Update();

            // For folder purchases the flag is cleared, and the item list is asked to show the
            // node's items when the node has an entity.
            if (this.m_bShowPurchaseOptions)
            {
                this.m_bShowPurchaseOptions = false;
                var entity = m_node.GetEntity();
                if (null != entity
                        && true == this.m_bPurchaseSuccesfull)
                {
                    this.m_parent.m_parent.CatalogsItemSubPanel
                                          .CatalogsItemSubPanelList.FireShowItems(this, this.m_node);
                }
            }
        }

        private void PurchaseFailedPanel()
        {
            m_panelHeader.Text = m_skinOptions.MainForm.Lang.GetString("ErrorMsg.Failed.General");

            m_parent.ButtonNext.Text = m_skinOptions.MainForm.Lang.GetString("CatalogsPanel.Button.Finish");
            m_parent.ButtonNext.Invalidate();
            m_parent.ButtonNext.Update();

            // Even after a failure, a folder whose subscribable content marks its children as
            // viewable still has its items shown; each link in that chain is checked for null
            // first.
            if (m_bShowPurchaseOptions)
            {
                m_bShowPurchaseOptions = false;
                DataEntity entity = m_node.GetEntity();
                if (entity != null 
                    && entity.SubscribableContent != null
                    && entity.SubscribableContent.ChildAccessibility != null
                    && entity.SubscribableContent.ChildAccessibility.Viewable)
                {
                    m_parent.m_parent.CatalogsItemSubPanel.CatalogsItemSubPanelList.FireShowItems(this, m_node);
                }
            }

            m_creditCardConfirmationList.Visible = false;
        }

		private void SetDisclaimer(IPaymentMethods paymentInterface) 
        {
            // Assumes the Purchase and Information members are present; only a missing disclaimer
            // is checked, and then the current text is left as it is.
            if (null != m_disclaimerText && null != paymentInterface.Purchase.Information.Disclamer )
            {
                m_disclaimerText.Text = paymentInterface.Purchase.Information.Disclamer.BodyText.Value;
            }            
        }

        private void ShowFolderPurchaseOptions()
        {
            // Build purchase options of folder content
            
            var purchaseNode = this.m_node;
            // Requires m_node to have been set through SetItemEntity.
            var entity       = purchaseNode.GetEntity();

            m_radioBtnGroup.ClearList();
            m_radioBtnGroup.IdentifyWithObject = true;
            
            foreach (var item in entity.PurchaseOptions)
            {
                var option      = item.Value;
                // Each purchase option of the entity gets a button with its name, the option key
                // as Key and the option as Tag. All of them use ButtonId.EHome and are handled by
                // radioBtn_CheckStateChangedEvent.
                var radioButton = new SkinRadioButton(m_radioBtnGroup, option.Name, ButtonId.EHome );
                radioButton.Key = item.Key;
                radioButton.Tag = option;
                radioButton.CheckStateChangedEvent += new CheckStateChanged(radioBtn_CheckStateChangedEvent);
                m_radioBtnGroup.AddControl(radioButton);
            }

            m_radioBtnGroup.Recalculate();
        }

        /// <summary>
        /// Builds the input fields for one payment method's query and attaches them under that
        /// method's button. The button is found by ButtonId, the PaymentDetails by the button's
        /// Key, and the query by the details' QueryId. If any lookup fails, nothing is built and
        /// the count stays zero.
        /// </summary>
        private void FillPurchaseOptionInfo(IPaymentMethods paymentInterface, ButtonId btnId, ref int queryCount)
        {
            SkinRadioButton paymentRadioBtn = null;
            
            // Initialize count.
            queryCount = 0;

            foreach( Control item in m_radioBtnGroup.Controls )
            {
                if ( item is SkinRadioButton && btnId == ((SkinRadioButton) item).m_buttonId )
                {
                    paymentRadioBtn = (SkinRadioButton)item;
                    break;
                }    
            }

            if (null == paymentRadioBtn)
            {
                return;
            }

            // Remove any previous queries from the selection.
            paymentRadioBtn.Controls.Clear();

			PaymentDetails paymentDetail = null;
            if (!paymentInterface.PurchaseOptions.TryGetValue(paymentRadioBtn.Key, out paymentDetail))
            {
                // Couldn't get queryID for specific purchase method.
                return;
            }

            // To get the query generation working we are going to assume that 
            // data entity validation has been performed - queryID may NOT be null.
            QueryRequest query = null;
            if (paymentInterface.Queries.TryGetValue(paymentDetail.QueryId, out query))
            {
                SkinItem queryItem = null;
                List<Control> queryItems = new List<Control>();

                // Each query element becomes one field chosen by its Type: freetext and numeric
                // give a text box, singleselect gives a combo, and configuration gives a hidden
                // text box for IMEI only; other types are skipped and not counted.
                foreach (var semantic in query.QueryElement)
                {
                    queryItem = null;
                    switch (semantic.Value.Type)
                    {
                        case "freetext":
                        case "numeric":
                            {
                                QueryTextBoxProperties textBoxPros = new QueryTextBoxProperties();
                                textBoxPros.Key = semantic.Value.Id;
                                textBoxPros.Label = semantic.Value.Label.Value;
                                // An empty label falls back to the label's key.
                                if (string.IsNullOrEmpty(textBoxPros.Label))
                                {
                                    textBoxPros.Label = semantic.Value.Label.Key;
                                }
                                // Variant "hidden" masks the input.
                                textBoxPros.Password = semantic.Value.Variant.Equals("hidden");
                                textBoxPros.Numeric = semantic.Value.Type.Equals("numeric");
                                textBoxPros.ReadOnly = false;
                                // Numeric fields map card semantics to their validation rules;
                                // other numeric fields and all freetext fields must only be
                                // non-empty, and only when not optional. Example: a required
                                // numeric field with semantics "cardExpYear" is validated by
                                // CheckCreditCardExpirationYear.
                                if (semantic.Value.Type.Equals("numeric"))
                                {
                                    switch (semantic.Value.Semantics)
                                    {
                                        case "cardNumber":
                                            textBoxPros.TextType = TextBoxType.ECreditCardNumber;
                                            break;
                                        case "cardExpMonth":
                                            textBoxPros.TextType = TextBoxType.ECreditCardExpMonth;
                                            break;
                                        case "cardExpYear":
                                            textBoxPros.TextType = TextBoxType.ECreditCardExpYear;
                                            break;
                                        default:
                                            if (semantic.Value.Optional)
                                            {
                                                textBoxPros.TextType = TextBoxType.EAny;
                                            }
                                            else
                                            {
                                                textBoxPros.TextType = TextBoxType.ENotEmpty;
                                            }
                                            break;
                                    }
                                }
                                else
                                {
                                    if (semantic.Value.Optional)
                                    {
                                        textBoxPros.TextType = TextBoxType.EAny;
                                    }
                                    else
                                    {
                                        textBoxPros.TextType = TextBoxType.ENotEmpty;
                                    }

                                }
                                queryItem = CreateTextQueryItem(m_radioBtnGroup, textBoxPros);
                                break;
                            }
                        // Options are added in the order the query element lists them.
                        case "singleselect":
                            {
                                QueryComboBoxProperties comboBoxPros = new QueryComboBoxProperties();
                                comboBoxPros.Key = semantic.Value.Id;
                                comboBoxPros.Label = semantic.Value.Label.Value;
                                comboBoxPros.ReadOnly = false;
                                queryItem = CreateOptionQueryItem(m_radioBtnGroup, comboBoxPros);
                                foreach (var option in semantic.Value.Option)
                                {
                                    this.PopulateOptionQueryItem(queryItem, option.Value);
                                }
                            }
                            break;

                        case "configuration":
                            {

                                // Configuration elements other than IMEI are skipped with
                                // continue, so they produce no field and do not raise queryCount.
                                if ("IMEI" != semantic.Value.Id)
                                {
                                    continue;
                                }
                                QueryTextBoxProperties textBoxPros = new QueryTextBoxProperties();
                                textBoxPros.Key      = semantic.Value.Id;
                                if (null != semantic.Value.Label)
                                {
                                    textBoxPros.Label    = semantic.Value.Label.Value;
                                    if (string.IsNullOrEmpty(textBoxPros.Label))
                                    {
                                        textBoxPros.Label = semantic.Value.Label.Key;
                                    }
                                }
                                else
                                {
                                    textBoxPros.Label = null;
                                }

                                // A new properties object has no Value, so the value is taken from
                                // the active device's serial number, or left null when there is no
                                // active device.
                                if (string.IsNullOrEmpty(textBoxPros.Value))
                                {
                                    IDevice activeDevice  = m_skinOptions.MainForm.ActiveDevice;
                                    if (null != activeDevice)
                                    {
                                        textBoxPros.Value     = activeDevice.SerialNumber;
                                    }
                                    else
                                    {
                                        textBoxPros.Value     = null;
                                    }
                                }
                                textBoxPros.Password  = false;
                                textBoxPros.Numeric   = false;
                                textBoxPros.ReadOnly  = true;
                                textBoxPros.TextType  = TextBoxType.EAny;

                                queryItem = CreateTextQueryItem(m_radioBtnGroup, textBoxPros);
                                // The IMEI field is hidden but still sent: its text is copied into
                                // the text box Tag, which GetResponseData reads, because a
                                // read-only box has no TextChanged handler to fill it.
                                if (queryItem != null)
                                {
                                    queryItem.Visible = false;
                                    for (int i = 0; i < queryItem.Controls.Count; i++)
                                    {
                                        if (queryItem.Controls[i] is TextBox)
                                        {
                                            queryItem.Controls[i].Tag = queryItem.Controls[i].Text;
                                        }
                                        queryItem.Controls[i].Visible = false;
                                    }
                                }
                            }
                            break;

                        default:
                            break;
                    }

                    // The element itself is kept in the row's Tag, where CheckInputValidity reads
                    // Optional.
                    if (null != queryItem)
                    {
                        ++queryCount;
                        queryItem.Tag = semantic.Value;

                        queryItems.Add(queryItem);
                    }
                }

                // Get rid of 'blank' placeholders in the finalized list..
                for (int i = 0; i < queryItems.Count - 1; i++)
                {
                    // An item found hidden at position i is moved to the end by successive swaps,
                    // pushing hidden fields behind visible ones. Example: [A, hidden H, B] becomes
                    // [A, B, H].
                    if (queryItems[i].Visible == false)
                    {
                        for (int j = i; j < queryItems.Count - 1; j++)
                        {
                            var tmpItem = queryItems[j] as SkinItem;
                            queryItems[j] = queryItems[j + 1];
                            queryItems[j + 1] = tmpItem;
                        }
                    }
                }

                // Populating nessecary data to SkinButtonItem.
                paymentRadioBtn.SetSubControls(queryItems);
            }
        }

        /// <summary>
        /// Builds the read-only confirmation list for the button whose Key is btnKey. Failed
        /// lookups end the method without adding anything.
        /// </summary>
        private void FillPurchaseConfirmation(IPaymentMethods paymentInterface, string btnKey)
        {
            SkinRadioButton paymentRadioBtn = null;
            foreach (Control item in m_radioBtnGroup.Controls)
            {
                if (item is SkinRadioButton
                    && ((SkinRadioButton)item).Key.Equals(btnKey))
                {
                    paymentRadioBtn = (SkinRadioButton)item;
                    break;
                }
            }
            if (null == paymentRadioBtn)
            {
                return;
            }

            // Clean list contents prior insert.
            m_creditCardConfirmationList.ClearList(false);

			PaymentDetails paymentDetail = null;
            if (!paymentInterface.PurchaseOptions.TryGetValue(paymentRadioBtn.Key, out paymentDetail))
            {
                // Couldn't get queryID for specific purchase method.
                return;
            }

            // Fill required params before queries are finalized.
            GetResponseData(paymentInterface, paymentRadioBtn.Key);

            // To get the query generation working we are going to assume that 
            // data entity validation has been performed - queryID may NOT be null.
            QueryRequest query = null;
            if (paymentInterface.Queries.TryGetValue(paymentDetail.QueryId, out query))
            {
                SkinItem confirmItem = null;
                // Elements without a Label are skipped. Every other element, including the hidden
                // IMEI, is listed read-only with its first stored response value, and hidden
                // variants stay masked.
                foreach (var semantic in query.QueryElement)
                {
                    confirmItem = null;
                    QueryTextBoxProperties textBoxPros = new QueryTextBoxProperties();
                    textBoxPros.Key = semantic.Value.Id;
                    if (null != semantic.Value.Label)
                    {
                        textBoxPros.Label = semantic.Value.Label.Value;
                        if (string.IsNullOrEmpty(textBoxPros.Label))
                        {
                            textBoxPros.Label = semantic.Value.Label.Key;
                        }
                        if (null != semantic.Value.Variant)
                        {
                            textBoxPros.Password = semantic.Value.Variant.Equals("hidden");
                        }
                        textBoxPros.Numeric = false; // No numeric fields to be confirmed ever.
                        textBoxPros.ReadOnly = true;
                        // The response is found through the QueryId of the method's payment entry,
                        // so the entry keyed btnKey must exist in Payments and its query id in
                        // QueryResponseDict.
                        var queryId = paymentInterface.Purchase.Information.Payments[btnKey].QueryId;
                        if (paymentInterface.QueryResponseDict[queryId].Response[textBoxPros.Key].Value.Count > 0)
                        {
                            textBoxPros.Value = paymentInterface.QueryResponseDict[queryId].Response[textBoxPros.Key].Value[0];
                        }                    
                        confirmItem = CreateTextQueryItem(m_creditCardConfirmationList, textBoxPros);
                        m_creditCardConfirmationList.AddObject(confirmItem);
                    }
                }
                // When no element produced a row, a single text item is added instead.
                if (m_creditCardConfirmationList.Controls.Count == 0)
                {
                    this.HandleNoQueriesSituation(paymentRadioBtn);
                }

                m_creditCardConfirmationList.Recalculate();
            }
            else
            {
                // A method whose QueryId has no query also gets the text item.
                this.HandleNoQueriesSituation(paymentRadioBtn);
            }
        }

        private void HandleNoQueriesSituation(SkinRadioButton radioBtn)
        {
            // If there are no queries... add the item and make it a text item.
            SkinItem confirmItem = new SkinItem(this.m_creditCardConfirmationList, 0);
            confirmItem.Width = this.m_creditCardConfirmationList.Width;
            confirmItem.Height = 100;
            SkinTextPanel confirmText = new SkinTextPanel(confirmItem, "");
            confirmText.StrechHorizontal = true;
            confirmText.Initialize();
            confirmText.SkinOptions.SetMarginals(5, 0, 0, 0);
            confirmText.TextHorizontalAlignement = System.Drawing.StringAlignment.Near;
            confirmText.TextVerticalAlignement = System.Drawing.StringAlignment.Near;
            confirmText.Width = 200;
            confirmText.Height = 100;
            // Only SMS gets a text, the localized SMS info; credit card, account and any other
            // button leave the text empty.
            switch (radioBtn.m_buttonId)
            {
                case ButtonId.ESMSPurchase:
                    confirmText.Text = SkinOptions.MainForm.Lang.GetString("Purchase.SMS.Info");
                    break;
                case ButtonId.ECreditCardPurchase:
                    break;
                case ButtonId.EAccountPurchase:
                    break;
            }

            confirmItem.AddObject(confirmText);
            this.m_creditCardConfirmationList.AddObject(confirmItem);
            return;
        }

        
        private SkinItem CreateQueryItem(SkinPanel parent, QueryItemProperties props)
        {
            // Base row for one field, with an 8-pixel top margin and a starting height of 10;
            // callers add a label and an input.
            SkinItem subControl = new SkinItem( parent, 0 );
            subControl.SkinOptions.TopMarginal = 8;
            subControl.Height = 10;
            return subControl;
        }

        private SkinTextPanel CreateLabel(SkinPanel parent, string label)
        {
            // Fixed 170 by 30 caption, left aligned, vertically centred and not stretched.
            SkinTextPanel text = new SkinTextPanel( parent, label );
            text.StrechHorizontal = false;
            text.Initialize();
            text.SkinOptions.SetMarginals( 5, 0, 0, 0);
            text.TextHorizontalAlignement = StringAlignment.Near;
            text.TextVerticalAlignement = StringAlignment.Center;
            text.Height = 30;
            text.Width = 170;
            return text;
        }

        private SkinItem CreateTextQueryItem(SkinPanel parent, QueryTextBoxProperties props)
        {
            SkinItem queryItem = CreateQueryItem(parent, props);

            SkinTextPanel text = CreateLabel(queryItem, props.Label);
            TextBox textBox = new TextBox();
            // The Name is the query element id, which GetResponseData matches against response
            // keys.
            textBox.Name = props.Key;
            textBox.Text = props.Value;
            textBox.Margin = new Padding(8, 8, 0, 0);
            
            if (props.Password)
            {
                textBox.PasswordChar = '*';
            }

            // The digit filter is attached only to editable numeric boxes. Read-only boxes get
            // neither the filter nor TextChanged, so their Tag changes only when set explicitly.
            if (props.Numeric && !props.ReadOnly)
            {
                textBox.KeyDown += new KeyEventHandler(textBox_KeyDown);
                textBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(textBox_KeyPress);
            }
            if (!props.ReadOnly)
            {
                textBox.TextChanged += new EventHandler(textBox_TextChanged);
            }
            // TextType is stored on the row, where CheckInputValidity reads it.
            queryItem.TextType = props.TextType;

            // Label first, then input; other methods read the input at Controls[1].
            queryItem.AddObject(text);
            queryItem.AddObject(textBox);
            return queryItem;
        }

        private SkinItem CreateOptionQueryItem(SkinPanel parent, QueryComboBoxProperties props)
        {
            SkinItem queryItem = CreateQueryItem(parent, props);

            SkinComboBox combo = new SkinComboBox(queryItem);
            // The row and the combo both take the element id as Name; the combo's Name is the key
            // used for the response.
            queryItem.Name = props.Key;
            combo.Name = props.Key;
            combo.Margin = new Padding(8, 8, 0, 0);
            combo.SelectedIndexChanged += new EventHandler(optionCombo_SelectedIndexChanged);

            SkinTextPanel text = CreateLabel(queryItem, props.Label);
            queryItem.AddObject(text);
            queryItem.AddObject(combo);
            // The row is created hidden.
            queryItem.Visible = false;
            return queryItem;
        }

        private void PopulateOptionQueryItem(SkinItem queryItem, Option option)
        {
            // The combo is read at index 1 of the row. DisplayMember shows each Option's Value,
            // while ValueMember names its Name, the part that GetResponseData sends.
            SkinComboBox combo = (SkinComboBox)queryItem.Controls[1];
            combo.DisplayMember = "Value";  // option.Value
            combo.ValueMember = "Name";     // option.Name

            // Populate combobox with combination Display.Value / Name
            combo.Items.Add(option);
        }

        private bool CheckInputValidity(IPaymentMethods paymentInterface)
        {
            // Validates the required fields under the button whose Key equals m_purchaseOptionKey.
            // Returns true when nothing fails, including when no button matches or the button has
            // no fields. Otherwise it marks the failures and shows the warning with the failure
            // count.
            bool validity   = false;
            int valErrCount = 0;

            // Find correct radiobutton that is selected and from which we need to
            // check required fields.
            foreach (Control item in m_radioBtnGroup.Controls)
            {
                if (item is SkinRadioButton)
                {
                    SkinRadioButton radioBtn = (SkinRadioButton)item;
                    if (radioBtn.Key.Equals(m_purchaseOptionKey))
                    {
                        int subControlCount = radioBtn.Controls.Count;
                        if (subControlCount == 0)
                        {
                            break;
                        }

                        // Walks the fields from last to first; each failure calls Select, so focus
                        // ends on the first invalid field in order.
                        for (int controlIndex = subControlCount - 1; controlIndex >= 0; --controlIndex)
                        {
                            var queryItem      = (SkinItem)radioBtn.Controls[controlIndex];
                            var queryElement   = (QueryElement)queryItem.Tag;
                            // Optional elements are never checked.
                            if (false == queryElement.Optional)
                            {
                                Control textBox    = radioBtn.Controls[controlIndex].Controls[1];
                                validity           = true;
                                if (textBox is TextBox)
                                {
                                    switch (queryItem.TextType)
                                    {
                                        case TextBoxType.ECreditCardNumber:
                                            validity = CheckCreditCardNumber( ((System.Windows.Forms.TextBox)textBox).Text);
                                            break;

                                        case TextBoxType.ECreditCardExpMonth:
                                            validity = CheckCreditCardExpirationMonth( ((System.Windows.Forms.TextBox)textBox).Text);
                                            break;

                                        case TextBoxType.ECreditCardExpYear:
                                            validity = CheckCreditCardExpirationYear( ((System.Windows.Forms.TextBox)textBox).Text);
                                            break;

                                        case TextBoxType.ENotEmpty:
                                            // Only an empty string fails; whitespace passes.
                                            validity = !((System.Windows.Forms.TextBox)textBox).Text.Equals(string.Empty);
                                            break;

                                        default:
                                            validity = true;
                                            break;
                                    }
                                }
                                else if (textBox is SkinComboBox)
                                {
                                    // A combo is valid once an Option with a non-empty Value is
                                    // selected; no selection fails.
                                    Option item2 = (Option)((SkinComboBox)textBox).SelectedItem;
                                    validity = (null != item2 && !item2.Value.Equals(string.Empty));  // Option.Value
                                }

                                if (!validity)
                                {
                                    textBox.Select();
                                    // The pink colour stays until the field's text or selection
                                    // changes.
                                    textBox.BackColor = System.Drawing.Color.Pink;
                                    ++valErrCount;
                                }
                            }
                        }
                        // Stops the outer loop once the matching button has been checked with
                        // errors.
                        if (0 < valErrCount)
                        {
                            break;
                        }
                    }
                }
            }

            // Example: two required fields left empty give valErrCount 2, EnableWarning(2) and
            // false.
            if (0 < valErrCount)
            {
                m_paymentItemList.EnableWarning(valErrCount);
                return false;
            }
            else
            {
                m_paymentItemList.DisableWarning();
                return true;
            }

        }

        private bool CheckCreditCardNumber(string text)
        {
            // Luhn checksum: digits are read from the right, and every second digit is doubled
            // with the digits of the product added (7 doubled is 14, adding 1 and 4). Example:
            // "18" gives 8 plus 2 from doubling 1, total 10, which is divisible by 10, so true. A
            // non-digit makes int.Parse throw and returns false, and an empty or all-zero string
            // gives checkSum 0 and false.
            int length = text.Length;
            int checkSum = 0;
            int multiplier = 0;

            while (length > 0)
            {
                try
                {
                    checkSum += int.Parse(text.Substring(length - 1, 1));
                    length--;
                    // An odd number of digits ends here, after the leftmost digit, which is not
                    // doubled.
                    if (0 == length)
                    {
                        break;
                    }

                    multiplier = 2 * int.Parse(text.Substring(length - 1, 1));
                    checkSum += (multiplier / 10);
                    checkSum += (multiplier % 10);
                    length--;
                }
                catch (Exception )
                {
                    return false;
                }
            }

            if (checkSum > 0 && (0 == (checkSum % 10)))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private bool CheckCreditCardExpirationMonth(string text)
        {
            try
            {
                // Exactly two digits from 01 to 12: "07" passes, "7" and "13" fail, and text that
                // is not a number fails through the caught parse exception.
                if (2 == text.Length)
                {
                    int monthVal = int.Parse(text);
                    if (0 < monthVal && 13 > monthVal)
                    {
                        return true;
                    }
                }
            }
            catch (Exception )
            {
                return false;
            }
            return false;
        }

        private bool CheckCreditCardExpirationYear(string text)
        {
            int  expYear    = -1;

            try
            {
                expYear = int.Parse(text);
                // Two-digit years 01 to 99 or four-digit years 2000 to 9999 pass. Example: "25"
                // and "2025" pass, while "00" and "1999" fail.
                if (2 == text.Length && 0 < expYear && 100 > expYear)
                {
                    return true;
                }

                if (4 == text.Length && 1999 < expYear && 10000 > expYear)
                {
                    return true;
                }
            }
            catch (Exception )
            {
                return false;
            }

            return false;
        }

        private void GetResponseData(IPaymentMethods paymethods, string btnKey)
        {
            // Copies the field values under the button keyed btnKey into the response list for
            // that method's query. Each field's Tag, a string for text boxes or an Option for
            // combos, replaces the stored values, and combos contribute the Option's Name. Fields
            // whose Name has no response entry are skipped, and nothing happens when the interface
            // or its response dictionary is null.
            SkinRadioButton paymentRadioBtn = null;
            foreach (Control item in m_radioBtnGroup.Controls)
            {
                if (item is SkinRadioButton)
                {
                    paymentRadioBtn = (SkinRadioButton)item;
                    if (paymentRadioBtn.Key.Equals(btnKey))
                    {
                        if (null != paymethods && null != paymethods.QueryResponseDict)
                        {
                            var queryId = paymethods.Purchase.Information.Payments[btnKey].QueryId;
                            var responses = paymethods.QueryResponseDict[queryId].Response;
                            for (int controlIndex = 0; controlIndex < paymentRadioBtn.Controls.Count; ++controlIndex)
                            {
                                // The input is read at index 1, after the label.
                                Control textBox = paymentRadioBtn.Controls[controlIndex].Controls[1];

                                if (responses.ContainsKey(textBox.Name))
                                {
                                    if (textBox.Tag is Option)
                                    {
                                        // Values are cleared first, so each matched key ends up
                                        // with exactly one value.
                                        responses[textBox.Name].Value.Clear();
                                        responses[textBox.Name].Value.Add(((Option)textBox.Tag).Name);
                                    }
                                    else
                                    {
                                        responses[textBox.Name].Value.Clear();
                                        responses[textBox.Name].Value.Add((string)textBox.Tag);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private Dictionary<string, SMSDetail> GetSMSDetails()
        {
            PaymentDetails details;
            // Null when the current payment interface has no "sms" purchase option; the result
            // becomes the SMS request's payload.
            if (!m_paymentInterface.PurchaseOptions.TryGetValue("sms", out details))
            {
                return null;
            }
            return details.SmsDetails;
        }

        private void HideRadioButtons()
        {
            // Hides the whole group along with the first four method buttons; used for the
            // disclaimer, the confirmation and the automatic custom purchase.
            m_radioBtnGroup.Visible           = false;
            m_smsRadioBtn.Visible             = false;
            m_creditcardRadioBtn.Visible      = false;
            m_accountRadioBtn.Visible         = false;
            m_subscriptionRadioBtn.Visible    = false;
        }

        private void ShowRadioButtons()
        {
            // Counterpart of HideRadioButtons, used when returning to payment selection and when a
            // new item is set.
            m_radioBtnGroup.Visible = true;
            m_smsRadioBtn.Visible   = true;
            m_creditcardRadioBtn.Visible    = true;
            m_accountRadioBtn.Visible       = true;
            m_subscriptionRadioBtn.Visible  = true;
        }

        private void DisableAllRadioBtns()
        {
            // The null checks let this run before Initialize has created the buttons; the direct
            // and custom buttons are not reset here.
            if (null != m_smsRadioBtn)
            {
                m_smsRadioBtn.Enabled = false;
                m_smsRadioBtn.Checked = false;
            }
            if (null != m_creditcardRadioBtn)
            {
                m_creditcardRadioBtn.Enabled = false;
                m_creditcardRadioBtn.Checked = false;
            }
            if (null != m_accountRadioBtn)
            {
                m_accountRadioBtn.Enabled = false;
                m_accountRadioBtn.Checked = false;
            }
            if (null != m_subscriptionRadioBtn)
            {
                m_subscriptionRadioBtn.Enabled = false;
                m_subscriptionRadioBtn.Checked = false;
            }
        }

        private void EnableAllRadioBtns()
        {
            // Enables the same four buttons without changing their check state.
            if (null != m_smsRadioBtn)
            {
                m_smsRadioBtn.Enabled = true;
            }
            if (null != m_creditcardRadioBtn)
            {
                m_creditcardRadioBtn.Enabled = true;
            }
            if (null != m_accountRadioBtn)
            {
                m_accountRadioBtn.Enabled = true;
            }
            if (null != m_subscriptionRadioBtn)
            {
                m_subscriptionRadioBtn.Enabled = true;
            }
        }
        
        #endregion

		#region Props

        public CatalogsPaymentItemList CatalogsPaymentItemList
        {
            // Exposes the item list that holds the item view and the warning line.
            get { return this.m_paymentItemList; }
        }

        public bool IsActiveDeviceConnected
        {
            // The public setter lets other code change this flag, which feeds the Next button
            // rules in the check handlers.
            get { return this.m_bIsActiveDeviceConnected; }
            set { this.m_bIsActiveDeviceConnected = value; }
        }

        public bool IsConnectionRequired
        {
            // The setter changes the flag that EnableWarning and PrevPanel consult.
            get { return this.m_bConnectionRequired; }
            set { this.m_bConnectionRequired = value; }
        }

        public SkinObjectGroup CreditCardConfirmationList 
        {
            get { return this.m_creditCardConfirmationList; }
            set { this.m_creditCardConfirmationList = value; }
        }

        public PanelId CurrentPanel
        {
            // Read-only view of the current flow step.
            get { return this.m_currentPanel; }
        }

        public string PurchaseOptionKey
        {
            // Key of the checked button, matched by CheckInputValidity against each button's Key.
            get { return this.m_purchaseOptionKey; }
            set { this.m_purchaseOptionKey = value; }
        }
		
		#endregion
	}
}
