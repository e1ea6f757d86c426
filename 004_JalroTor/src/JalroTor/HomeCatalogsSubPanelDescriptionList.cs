/*
 * Shows the catalogs description on the home page as an image beside a text panel. Initialize
 * builds one item holding both. The constructor subscribes to the main form's command event, so
 * each successful product catalog items response refreshes the text. GetDescription pulls the
 * description from the configuration group whose id is Catalogs and returns empty text if none is
 * found.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;

using Aldavo.Common;
using Aldavo.Common.Queueing;
using Aldavo.Common.DataTypes.Configuration10;
using Common;

namespace JalroTor
{
    /// <summary>
    /// Catalog description page
    /// "Home". 
    /// </summary>
    internal class HomeCatalogsSubPanelDescriptionList : SkinObjectGroup
    {
        #region Internal

        private HomeCatalogsSubPanel m_parent;
        private SkinTextPanel m_textPanel;

        #endregion Internal

        #region Constructor

        public HomeCatalogsSubPanelDescriptionList(HomeCatalogsSubPanel parent) : base(parent)
        {
            AutoScroll = false;

            m_parent = parent;
            m_skinOptions.SetTransparent(true);
            m_skinOptions.SetSaveBehind(false);
            // Every UI command from the main form passes through OnCommandReceivedEvent. Only
            // successful product catalog items responses are acted on.
            m_skinOptions.MainForm.UICommandReceivedEvent += new MainForm.CommandDispatchHandler(OnCommandReceivedEvent);
            m_skinOptions.SetMarginals(0, 0, 0, 0);
        }

        #endregion Constructor

        #region Methods

        public override AldavoError Initialize()
        {
            AldavoError ret = AldavoError.ENoError;

            SkinItem skinItem = new SkinItem(this, "", 0);
            skinItem.SkinOptions.SetMarginals(0, 0, 0, 0);
            skinItem.Height = 0;

            SkinIconButton button = new SkinIconButton(skinItem, ButtonId.EImage);
            System.Drawing.Bitmap background = null;
            background = m_skinOptions.MainForm.SkinLoader.GetBitmap("PNG9092");
            // The same bitmap is given for every button state, so the image does not change with
            // the button's state.
            button.SkinOptions.SetButtonStates(background, background, background, background);

          
            m_textPanel = new SkinTextPanel(skinItem, "");
            m_textPanel.IsHyperlink = false;
            // The text panel is as tall as the image button, so both line up in one row.
            m_textPanel.Height = button.Height;
            m_textPanel.Width = 50;
            m_textPanel.TextVerticalAlignement = System.Drawing.StringAlignment.Near;
            m_textPanel.TextHorizontalAlignement = StringAlignment.Near;


            // Both children get the same 16-pixel top and left marginals.
            button.SkinOptions.TopMarginal = 16;
            button.SkinOptions.LeftMarginal = 16;
            button.SkinOptions.BottomMarginal = 0;

            m_textPanel.SkinOptions.TopMarginal = 16;
            m_textPanel.SkinOptions.LeftMarginal = 16;
            m_textPanel.SkinOptions.BottomMarginal = 0;

            skinItem.AddObject(button);
            skinItem.AddObject(m_textPanel);

            AddObject (skinItem);

            return ret;
        }

        #endregion Methods

        #region Event handlers

        private void OnCommandReceivedEvent(CommandItem cmdItem)
        {
            // Failed commands are ignored, which leaves the last description on screen.
            if (cmdItem.ErrorCode != AldavoError.ENoError)
            {           // error occured - ignore
                return;
            }

            ECommandNumber cmdNum = cmdItem.CommandNumber;

            switch (cmdNum)
            {
                case ECommandNumber.EProductCatalogItemsCmd:            // product items received
                    {
                        // Object is cast to ConfigurationResponse. A null object is tolerated
                        // because GetDescription returns an empty string for it.
                        ConfigurationResponse response = (ConfigurationResponse)cmdItem.Object;

                        m_textPanel.Text = GetDescription(response);
                        // Invalidate followed by Update repaints the text immediately rather than
                        // at the next paint cycle.
                        m_textPanel.Invalidate();
                        m_textPanel.Update();
                        
                    } break;

            }
        }

        private string GetDescription(ConfigurationResponse catalog)
        {
            string ret = string.Empty;
            if (catalog == null || catalog.ClientConfiguration == null)
                // nothing - show empty text
            {
                return ret;
            }

            foreach (KeyValuePair<string, Custom10> pair in catalog.ClientConfiguration.Groups)
            {
                // A group counts only when its id entry equals Catalogs. A Catalogs group without
                // a description is skipped and the search continues, and the first description
                // found in the dictionary's enumeration order is used.
                if (pair.Value.ContentDict.ContainsKey("id") &&
                    pair.Value.ContentDict["id"].Value.Equals("Catalogs"))
                {       // catalogs group

                    if (pair.Value.ContentDict.ContainsKey("description"))
                    {
                        ret = pair.Value.ContentDict["description"].Value;
                        break;
                    }
                }
            }

            return ret;
        }
        #endregion Event handlers
    }
}
