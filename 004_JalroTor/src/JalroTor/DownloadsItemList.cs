/*
 * Shows one row for each progress monitor raised by the main form's download event, in a scrolling
 * skin group inside a DownloadsPanel. Initialize hooks the form's events. AddDownload builds a row
 * with the name, the localized action, a progress bar and a cancel button, and keys it by the
 * monitor's Identifier. The cancel button asks for confirmation, cancels the operation and removes
 * the row through RemoveDownload, which uses the string RemoveObject overload and then lays the
 * list out again. A change of active device calls ClearList.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

using Common;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Preminet20;
using Aldavo.Engine.Device;

namespace JalroTor
{
    public class DownloadsItemList : SkinObjectGroup
    {
        #region Data fields

        #region Member

        //Parent panel
        DownloadsPanel m_parent;

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// The group sits inside the given area, shifted by this item's left and top marginals and
        /// shortened by its top and bottom marginals; for example, a height of 200 with marginals
        /// of 10 and 10 gives 180. AutoScroll lets rows beyond that height scroll.
        /// </summary>
        public DownloadsItemList(DownloadsPanel parent, int x, int y, int width, int height)
            : base(parent)
        {
            this.AutoScroll = true;
            this.Location = new Point(x + SkinOptions.LeftMarginal, y + SkinOptions.TopMarginal);
            this.Width = width;
            this.Height = height - SkinOptions.TopMarginal - SkinOptions.BottomMarginal;
            m_parent = parent;

            //Design properties
            m_skinOptions.SetTransparent(true);
            // Drawn transparent without a saved behind surface, so GetBehind supplies the
            // background from the BackgroundImage or from the parent panel.
            m_skinOptions.SetSaveBehind(false);
        }

        ~DownloadsItemList()
        {
            
        }
        
        #endregion
        #region Inherit Operations

        /// <summary>
        /// Nothing is listed until this runs. Each call adds one more subscription to each of the
        /// two main form events.
        /// </summary>
        public override AldavoError Initialize()
		{
			AldavoError status = AldavoError.ENoError;

            m_skinOptions.MainForm.DownloadEvent += new MainForm.DownloadProgressHandler(this.MainForm_DownloadEvent);
            m_skinOptions.MainForm.ActiveDeviceChangingEvent += 
                new MainForm.ActiveDeviceChanging(this.MainForm_ActiveDeviceChangingEvent);
			return status;
		}

        /// <summary>
        /// Switching the active device drops every row, whatever state its transfer is in.
        /// </summary>
        void MainForm_ActiveDeviceChangingEvent(object sender, IDevice activeDevice)
        {
            ClearList();
        }

        void MainForm_DownloadEvent(IProgressMonitor download)
        {
            AddDownload(download);
        }
        #endregion

        #region Downloads specific

        /// <summary>
        /// Builds one SkinItem row, 15 pixels high, from the monitor. The row is added to the list
        /// only when the monitor is not a slave FileDownload.
        /// </summary>
        public AldavoError AddDownload(IProgressMonitor monitorable)
        {
            //Special cases in this list panel, when display of item is 
            //not wanted.
            if (monitorable.Silent)
            {
                // Silent monitors and monitors whose Monitorable is false get no row, but the
                // method still reports ENoError.
                return AldavoError.ENoError;
            }

            if (monitorable.Monitorable == false)
            {
                return AldavoError.ENoError;
            }

            SkinItem downloadItem = new SkinItem(this, 0);

            // The first row gets a gap of 8 and later rows a gap of 5. RemoveDownload sets the new
            // first row back to 8.
            if (this.Controls.Count == 0)
            {
                downloadItem.SkinOptions.TopMarginal = 8;
            }
            else
            {
                downloadItem.SkinOptions.TopMarginal = 5;
            }

            downloadItem.IsItemsScaled = true;
            // The row's Name is the monitor's Identifier. RemoveObject(string) finds the row by
            // that key in Controls, which is how RemoveDownload(mon.Identifier) removes it.
            downloadItem.Name = monitorable.Identifier;
            downloadItem.Height = 15;

            SkinTextPanel name = new SkinTextPanel(downloadItem, monitorable.Name);
            name.StrechHorizontal = false;
            name.Width = 160;
            name.SkinOptions.SetMarginals(1, 0, 0, 0);
            name.Height = 15;

            downloadItem.AddObject(name);

            SkinTextPanel action = new SkinTextPanel(downloadItem, monitorable.ActionDescription);
            action.StrechHorizontal = false;
            action.Width = 80;
            action.Height = 15;
            action.SkinOptions.SetMarginals(0, 0, 0, 0);
            // The ActionDescription passed to the constructor is replaced by the string that the
            // language provider returns when ActionDescription is used as the lookup key.
            action.Text = m_skinOptions.MainForm.Lang.GetString(monitorable.ActionDescription);

            downloadItem.AddObject(action);

            SkinProgressBar progress = new SkinProgressBar(downloadItem);
            progress.SkinOptions.DrawMode = DrawMode.ETile;
            progress.Initialize();

            progress.SetProgressBarDimensions(100, 15);
            // The bar is tied to the monitor and shows 0 until the monitor reports progress.
            progress.SetMonitor(monitorable);

            progress.SkinOptions.SetMarginals(0, 0, 0, 0);
            progress.UpdateProgressBar(0);
            
            downloadItem.AddObject(progress);

            SkinIconButton cancel = new SkinIconButton(downloadItem, ButtonId.ECancel);
            // The monitor travels in the button's Tag, and cancel_SkinButtonClickedEvent reads it
            // back from cmdObject.Tag.
            cancel.Tag = monitorable;
            cancel.SkinOptions.SetMarginals(0, 0, 0, 0);
            cancel.SkinOptions.DrawMode = DrawMode.ENormal;
            // Four skin keys for the button's states, with the first key repeated as the last
            // entry.
            String[] skins = { "PNG9055", "PNG9056", "PNG9057", "PNG9055" };
            cancel.SkinOptions.EnableMultistate(skins);
            cancel.SkinOptions.FireSkinChanged();
            cancel.SkinButtonClickedEvent += new SkinButtonClicked(this.cancel_SkinButtonClickedEvent);

            downloadItem.AddObject(cancel);

            // Monitors with Monitorable false have already returned, so this starts as true. Only
            // a FileDownload with IsSlave set turns it to false.
            bool isDownload = monitorable.Monitorable;

            if (isDownload)
            {
                if (monitorable is FileDownload)
                {
                    isDownload = !((FileDownload)monitorable).IsSlave;
                }
            }

            if (isDownload)
            {
                this.AddObject(downloadItem);
            }
            else
            {
                // A row that is not shown still releases the monitor it was given, and the built
                // row is not added.
                progress.DropMonitor(monitorable);
            }

            this.Recalculate();

			return AldavoError.ENoError;
        }

        /// <summary>
        /// Asks for confirmation before cancelling the monitor that was stored in the button's Tag,
        /// then removes its row. The monitor must implement ICancel, or the cast fails.
        /// </summary>
        private AldavoError cancel_SkinButtonClickedEvent(object sender, CmdObject cmdObject, object data)
        {
            IProgressMonitor mon = (IProgressMonitor)cmdObject.Tag;

            MainForm form = SkinOptions.MainForm;
            LocalizationProvider lang = form.Lang;
            string caption = string.Empty;
            string message = string.Empty;

            // FileDownload gets the download message. A BaseFileTransferInfo gets the device or PC
            // copy message, depending on its Direction. Any other monitor type shows the dialog
            // with an empty message.
            if (mon is FileDownload)
            {
                message = lang.GetString("MessageBox.CancelDownload");
            }
            else if (mon is BaseFileTransferInfo)
            {
                BaseFileTransferInfo copy = (BaseFileTransferInfo)mon;

                if (EFileTransferDirection.EDeviceToPc == copy.Direction)
                {
                    message = lang.GetString("MessageBox.CancelCopyingDevice");
                }
                else
                {
                    message = lang.GetString("MessageBox.CancelCopyingPC");
                }
            }

            ConfirmationDlg dlg = new ConfirmationDlg(form, message);

            // Only OK cancels. Any other dialog result leaves both the operation and the row
            // untouched.
            if (DialogResult.OK == dlg.ShowDialog())
            {
                ((ICancel)mon).CancelOperation();
                this.RemoveDownload(mon.Identifier);
            }
            return AldavoError.ENoError;
        }

        /// <summary>
        /// Removes the row with this Identifier, then lays out, repaints and updates the list at
        /// once. An unknown id still leads to the layout and repaint.
        /// </summary>
        public AldavoError RemoveDownload(string id)
        {            
            RemoveObject(id);

            // Whichever row is now first gets the larger top gap of 8 used for first rows in
            // AddDownload.
            if (this.Controls.Count > 0)
            {
                ((SkinItem)this.Controls[0]).SkinOptions.TopMarginal = 8;
            }

            Recalculate();
            this.Invalidate(true);
            this.Update();
            return AldavoError.ENoError;
        }

        /// <summary>
        /// Shrinks the stored and actual height by the removed row's height. It then moves the
        /// group back to (0,0) and clears the scroll offsets, so the view returns to the top after
        /// any removal.
        /// </summary>
        public override AldavoError RemoveObject(string id)
        {
            try
            {
                if (this.Controls.ContainsKey(id))
                {
                    int itemH = this.Controls[id].Height; //get control height
                    m_height = m_height - itemH;
                    this.Height = m_height;

                    this.Controls.RemoveByKey(id);
                    
                    m_itemCount--;
                    this.Width = m_width;
                    this.Location = new Point(0, 0);
                    m_x = m_y = 0;
                    this.SetDisplayRectLocation(0, 0);
                    m_vScrollPosY = m_hScrollPosX = 0;
                }
            }
            catch(Exception)
            {
            	//This place intentionally blank.
            }
            return AldavoError.ENoError;
        }

        /// <summary>
        /// Removes by position; indexes outside 0 to Count-1 do nothing. Unlike the string
        /// overload, it sets Height after removing the control and does not reset the display
        /// rectangle.
        /// </summary>
        public override AldavoError RemoveObject(int index)
        {
            try
            {
                if (index >= 0 && index < this.Controls.Count)
                {
                    int itemH = this.Controls[index].Height; //get control height
                    m_height = m_height - itemH;

                    this.Controls.RemoveAt(index);
                    
                    m_itemCount--;
                    this.Height = m_height;
                    this.Width = m_width;
                    this.Location = new Point(0, 0);
                    m_x = m_y = 0;
                    m_vScrollPosY = m_hScrollPosX = 0;
                }
            }
            catch (Exception)
            {
                //This place intentionally blank.
            }
            return AldavoError.ENoError;
        }


        /// <summary>
        /// Children draw over this group's own BackgroundImage when one is set, and over the parent
        /// panel's behind bitmap otherwise.
        /// </summary>
        public override Bitmap GetBehind()
        {
            if (this.BackgroundImage != null)
            {
                return (Bitmap)this.BackgroundImage;
            }

            return m_parent.GetBehind();
        }

        #endregion


    }
}
